namespace WeR.Infrastructure.Interfaces.Vendors
{
    /// <summary>
    /// Vendors' data; its members come with the users part (007).
    /// </summary>
    public interface IVendorsDal
    {
        WeR.Infrastructure.ServicePackages.IVendor GetVendor(int vendorId, bool useCache);
    }
}
