/*
 * Checks a vendor's service package against a panel's package and device type, and gets a vendor's
 * package by its code.
 */
using WeR.Infrastructure.Interfaces.ServicePackages;

namespace WeR.Infrastructure.ServicePackages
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
