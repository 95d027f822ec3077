using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using WeR.Infrastructure.ServicePackages;
using WeR.Infrastructure.ServicePackages.ReadModel;

namespace WeR.DataAccess
{
    public class ServicePackageDataAccess : IServicePackageDataAccess
    {
        /// <summary>The account's plan and the settings it gives the account; null when the account has none.</summary>
        public ServicePackageData GetPackageForAccount(string account) => SqlDataAccess.QueryFirst(
            "SELECT sp.ServicePackageId, sp.DefaultSettings FROM Accounts a JOIN ServicePackages sp ON sp.ServicePackageId = a.ServicePackageId WHERE a.AccountNumber = @Account",
            r => new ServicePackageData
            {
                Id = r.Value<int>("ServicePackageId"),
                DefaultSettings = JsonConvert.DeserializeObject<ServicePackageDefaultSettings>(r.Value<string>("DefaultSettings") ?? "{}")
            }, ("Account", account));
        public Dictionary<string, IServicePackagePeriodicNotificationsSettings> GetServicePackagePeriodicNotificationsSettingsByMobilePushToken(List<string> pushTokens) => throw new NotImplementedException();
        public IVendorServicePackageWithAdditionalFeatures GetServicePackageWithAdditionalFeaturesForAccountByResidentCode(string residentCode) => throw new NotImplementedException();
        public IVendorServicePackageWithAdditionalFeatures GetServicePackageWithAdditionalFeaturesForAccountByAccountIdentifier(string accountIdentifier) => throw new NotImplementedException();
    }
}
