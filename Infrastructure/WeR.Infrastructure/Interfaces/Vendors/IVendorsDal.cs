/*
 * Reads a vendor by id or by account number, its settings by the same two keys, and one of its
 * service packages by package code.
 */
using WeR.Infrastructure.Interfaces.ServicePackages;
using WeR.Infrastructure.ServicePackages;

namespace WeR.Infrastructure.Interfaces.Vendors
{
    /// <summary>
    /// Vendors' data.
    /// </summary>
    public interface IVendorsDal
    {
        IVendor GetVendor(int vendorId, bool loadVendorNames);
        IVendor GetVendor(string accountNumber);
        IVendorSettings GetVendorSettings(int vendorId);
        IVendorSettings GetVendorSettingsByAccountNumber(string accountNumber);
        /// <summary>
        /// Takes the same vendor id and package code pair that IVendorServicePackageIdentifier
        /// holds.
        /// </summary>
        IVendorServicePackage GetVendorServicePackage(int vendorId, string packageCode);
    }
}
