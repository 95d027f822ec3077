using WeR.Infrastructure.ServicePackages.ReadModel;

namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// An account's service package with its vendor's additional features.
    /// </summary>
    public interface IVendorServicePackageWithAdditionalFeatures
    {
        IVendorServicePackageAdditionalFeatures AdditionalFeatures { get; set; }
    }
}
