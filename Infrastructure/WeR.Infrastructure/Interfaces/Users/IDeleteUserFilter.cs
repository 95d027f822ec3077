namespace WeR.Infrastructure.Interfaces.Users
{
    /// <summary>
    /// Which deleted users to list.
    /// </summary>
    public interface IDeleteUserFilter
    {
        int VendorId { get; set; }
    }
}
