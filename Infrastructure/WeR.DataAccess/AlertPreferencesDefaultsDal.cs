using System;
using WeR.Infrastructure.Interfaces.Account;
using WeR.Infrastructure.Interfaces.Users;

namespace WeR.DataAccess
{
    public class AlertPreferencesDefaultsDal : IAlertPreferencesDefaultsDal
    {
        public IAlertPreferencesDefaults GetDefaultAlertPreferences(int vendorId, AdlUserRolesEnum role, CareGiverType? careGiverType, string servicePackageCode) => throw new NotImplementedException();
    }
}
