using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.ServicePackages;

namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// A mobile application registered for push notifications, with its user and vendor.
    /// </summary>
    public interface IMobileApplicationPushDataWithUserData : IMobileApplicationPushData
    {
        IBaseAdlUser User { get; set; }
        IVendor Vendor { get; set; }
    }
}
