using WeR.Infrastructure.Interfaces.ServicePackages;
using WeR.Infrastructure.Interfaces.Vendors;
using WeR.Infrastructure.ServicePackages;

namespace BL.Maintenance.ServicePackages
{
    /// <summary>
    /// Vendors' service packages by code.
    /// </summary>
    public class VendorServicePackagesHandler : IVendorServicePackagesHandler
    {
        private readonly IVendorsDal _vendorsDal;

        public VendorServicePackagesHandler(IVendorsDal vendorsDal)
        {
            _vendorsDal = vendorsDal;
        }

        /// <summary>Whether the vendor has a package of the code (the panel's package and type put no limit on it).</summary>
        public bool Validate(IVendorServicePackageIdentifier servicePackageIdentifier, ServicePackagePanelWareTypeDto panelData)
        {
            return GetServicePackage(servicePackageIdentifier.VendorId, servicePackageIdentifier.PackageCode) != null;
        }

        public IVendorServicePackage GetServicePackage(int vendorId, string packageCode) => _vendorsDal.GetVendorServicePackage(vendorId, packageCode);
    }
}
