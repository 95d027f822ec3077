namespace WeR.Infrastructure.Interfaces.ServicePackages
{
    /// <summary>
    /// A vendor's service package by its code.
    /// </summary>
    public interface IVendorServicePackageIdentifier
    {
        int VendorId { get; set; }
        string PackageCode { get; set; }
    }
}
