using WeR.Infrastructure.ServicePackages;

namespace WeR.Infrastructure.Interfaces.ServicePackages
{
    /// <summary>
    /// Vendors' service packages.
    /// </summary>
    public interface IVendorServicePackagesHandler
    {
        bool Validate(IVendorServicePackageIdentifier servicePackageIdentifier, ServicePackagePanelWareTypeDto panelData);
        IVendorServicePackage GetServicePackage(int vendorId, string packageCode);
    }
}
