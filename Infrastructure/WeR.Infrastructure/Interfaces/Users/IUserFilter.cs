namespace WeR.Infrastructure.Interfaces.Users
{
    /// <summary>
    /// Which users to list.
    /// </summary>
    public interface IUserFilter
    {
        int VendorId { get; set; }
    }
}
