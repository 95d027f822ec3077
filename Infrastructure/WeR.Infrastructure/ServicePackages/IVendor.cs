using WeR.Infrastructure.Interfaces.Account;

namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// A vendor (the company that sells the service to an account).
    /// </summary>
    public interface IVendor
    {
        string VendorName { get; }
        string VendorExternalId { get; }
        IVendorNames VendorNames { get; }
        IAccountStatuses AccountStatuses { get; }
    }
}
