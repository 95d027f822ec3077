using System;
using Newtonsoft.Json;
using WeR.Infrastructure.Entites.User;
using WeR.Infrastructure.Interfaces.Account;
using WeR.Infrastructure.Interfaces.Users;

namespace WeR.DataAccess
{
    public class AlertPreferencesDefaultsDal : IAlertPreferencesDefaultsDal
    {
        /// <summary>
        /// The vendor's alert preferences for new users of the role, those of the care-giver type and package code before those
        /// for any; no preferences set when the vendor has none.
        /// </summary>
        public IAlertPreferencesDefaults GetDefaultAlertPreferences(int vendorId, AdlUserRolesEnum role, CareGiverType? careGiverType, string servicePackageCode)
        {
            var preferences = SqlDataAccess.Scalar<string>(
                "SELECT AlertPreferences FROM AlertPreferencesDefaults WHERE VendorId = @VendorId AND upper(Role) = upper(@Role) " +
                "AND (CareGiverType IS NULL OR CareGiverType = @CareGiverType) AND (ServicePackageCode IS NULL OR ServicePackageCode = @Code) " +
                "ORDER BY CareGiverType IS NULL, ServicePackageCode IS NULL LIMIT 1",
                ("VendorId", vendorId), ("Role", role.ToString()), ("CareGiverType", careGiverType?.ToString() ?? string.Empty), ("Code", servicePackageCode ?? string.Empty));
            return new AlertPreferencesDefaults { AlertPreferences = JsonConvert.DeserializeObject<AlertPreferences>(preferences ?? "{}") };
        }
    }
}
