// Types of BL.Maintenance.ServicePackages that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.ServicePackages;
using WeR.Infrastructure.ServicePackages;
using WeR.Infrastructure.ServicePackages.ReadModel;

namespace BL.Maintenance.ServicePackages
{
    /// <summary>
    /// Id and DefaultSettings are independent setters; DefaultSettings stays null until assigned.
    /// </summary>
    public class VendorServicePackage : IVendorServicePackage
    {
        public int Id { get; set; }
        public IServicePackageDefaultSettings DefaultSettings { get; set; }
    }

    /// <summary>
    /// The pair that VendorServicePackagesHandler.Validate passes to the vendor lookup; PackageCode
    /// may be null.
    /// </summary>
    public class VendorServicePackageIdentifier : IVendorServicePackageIdentifier
    {
        public int VendorId { get; set; }
        public string PackageCode { get; set; }
    }

    /// <summary>
    /// Carries only the additional features, which are null until set.
    /// </summary>
    public class VendorServicePackageWithAdditionalFeatures : IVendorServicePackageWithAdditionalFeatures
    {
        public IVendorServicePackageAdditionalFeatures AdditionalFeatures { get; set; }
    }

    /// <summary>
    /// Empty; it declares no members.
    /// </summary>
    public class VendorServicePackages : IVendorServicePackages
    {
    }
}
