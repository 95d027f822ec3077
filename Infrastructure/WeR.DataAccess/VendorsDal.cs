using System;
using WeR.Infrastructure.Interfaces.Vendors;
using WeR.Infrastructure.ServicePackages;

namespace WeR.DataAccess
{
    public class VendorsDal : IVendorsDal
    {
        public IVendor GetVendor(int vendorId, bool loadVendorNames) => throw new NotImplementedException();
        public IVendor GetVendor(string accountNumber) => throw new NotImplementedException();
        public IVendorSettings GetVendorSettings(int vendorId) => throw new NotImplementedException();
        public IVendorSettings GetVendorSettingsByAccountNumber(string accountNumber) => throw new NotImplementedException();
    }
}
