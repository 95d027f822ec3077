namespace WeR.Infrastructure.ServicePackages.ReadModel
{
    /// <summary>
    /// An account's service package with its vendor's additional features.
    /// </summary>
    public interface IVendorServicePackageWithAdditionalFeatures
    {
        IVendorServicePackageAdditionalFeatures AdditionalFeatures { get; set; }
    }
}
