using System;
using WeR.Infrastructure.Interfaces.ServicePackages;
using WeR.Infrastructure.ServicePackages;

namespace BL.Maintenance.ServicePackages
{
    public class VendorServicePackagesHandler : IVendorServicePackagesHandler
    {
        public bool Validate(IVendorServicePackageIdentifier servicePackageIdentifier, ServicePackagePanelWareTypeDto panelData) => throw new NotImplementedException();
        public IVendorServicePackage GetServicePackage(int vendorId, string packageCode) => throw new NotImplementedException();
    }
}
