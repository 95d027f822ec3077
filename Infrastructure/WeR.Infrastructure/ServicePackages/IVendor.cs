namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// A vendor (the company that sells the service to an account).
    /// </summary>
    public interface IVendor
    {
        string VendorExternalId { get; set; }
    }
}
