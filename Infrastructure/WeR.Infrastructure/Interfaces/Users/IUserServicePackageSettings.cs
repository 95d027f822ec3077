/*
 * A user's emergency call settings at three levels (user, vendor and account), plus the
 * ActiveEmergencyCallNumberOrDefault string.
 */
using WeR.Infrastructure.Interfaces.Settings.Adl;

namespace WeR.Infrastructure.Interfaces.Users
{
    public interface IUserServicePackageSettings
    {
        IActiveEmergencyCallUserSettings UserEmergencyCallSettings { get; set; }
        IActiveEmergencyCallVendorSettings VendorEmergencyCallSettings { get; set; }
        IActiveEmergencyCallAccountSettings AccountEmergencyCallSettings { get; set; }
        string ActiveEmergencyCallNumberOrDefault { get; set; }
    }
}
