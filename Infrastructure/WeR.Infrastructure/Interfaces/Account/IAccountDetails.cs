namespace WeR.Infrastructure.Interfaces.Account
{
    /// <summary>
    /// The account part of a registration.
    /// </summary>
    public interface IAccountDetails
    {
        int VendorId { get; set; }
        string AccountNumber { get; set; }
        int ServicePackageId { get; set; }
        string ServicePackageCode { get; set; }
    }
}
