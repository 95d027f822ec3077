using System;
using System.Collections.Generic;
using WeR.Infrastructure.ServicePackages;
using WeR.Infrastructure.ServicePackages.ReadModel;

namespace WeR.DataAccess
{
    public class ServicePackageDataAccess : IServicePackageDataAccess
    {
        public ServicePackageData GetPackageForAccount(string account) => throw new NotImplementedException();
        public Dictionary<string, IServicePackagePeriodicNotificationsSettings> GetServicePackagePeriodicNotificationsSettingsByMobilePushToken(List<string> pushTokens) => throw new NotImplementedException();
        public IVendorServicePackageWithAdditionalFeatures GetServicePackageWithAdditionalFeaturesForAccountByResidentCode(string residentCode) => throw new NotImplementedException();
        public IVendorServicePackageWithAdditionalFeatures GetServicePackageWithAdditionalFeaturesForAccountByAccountIdentifier(string accountIdentifier) => throw new NotImplementedException();
    }
}
