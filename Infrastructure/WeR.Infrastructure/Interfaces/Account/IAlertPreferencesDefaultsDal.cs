using WeR.Infrastructure.Interfaces.Users;

namespace WeR.Infrastructure.Interfaces.Account
{
    /// <summary>
    /// The default alert preferences of vendors, by role and service package.
    /// </summary>
    public interface IAlertPreferencesDefaultsDal
    {
        IAlertPreferencesDefaults GetDefaultAlertPreferences(int vendorId, AdlUserRolesEnum role, CareGiverType? careGiverType, string servicePackageCode);
    }
}
