/*
 * Reads service-package data for accounts: an account's package with its default settings, the
 * push delay for each mobile push token, and the additional features of the vendor found from a
 * resident code or an account number. Results typed as interfaces come from IocManager and are
 * then filled from the query rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.ServicePackages;
using WeR.Infrastructure.ServicePackages.ReadModel;

namespace WeR.DataAccess
{
    public class ServicePackageDataAccess : IServicePackageDataAccess
    {
        /// <summary>The account's service package; null when it has none.</summary>
        public ServicePackageData GetPackageForAccount(string account)
        {
            // Both joins are inner, so an unknown account and an account without a package both
            // give no row.
            return SqlDataAccess.QueryFirst(
                "SELECT sp.ServicePackageId, sp.MonitoringStation, sp.Affiliated FROM Accounts a JOIN ServicePackages sp ON sp.ServicePackageId = a.ServicePackageId WHERE a.AccountNumber = @Account",
                r => new ServicePackageData
                {
                    Id = r.Value<int>("ServicePackageId"),
                    DefaultSettings = new ServicePackageDefaultSettings { MonitoringStation = r.Value<string>("MonitoringStation"), Affiliated = r.Value<string>("Affiliated") }
                },
                ("Account", account));
        }
        /// <summary>The periodic-push settings of the service package of each token's panel's account (no settings: no delay).</summary>
        public Dictionary<string, IServicePackagePeriodicNotificationsSettings> GetServicePackagePeriodicNotificationsSettingsByMobilePushToken(List<string> pushTokens) => SqlDataAccess.Query(
            "SELECT t.PushToken, COALESCE(s.PushDelayMinutes, 0) AS PushDelayMinutes FROM MobilePushTokens t JOIN MobileApplications m ON m.Id = t.MobileApplicationId " +
            "JOIN Panels p ON p.PanelId = m.PanelId LEFT JOIN Accounts a ON a.AccountNumber = p.AccountNumber " +
            "LEFT JOIN ServicePackagePushSettings s ON s.ServicePackageId = a.ServicePackageId WHERE t.PushToken = ANY(@Tokens)",
            r =>
            {
                // Each row resolves its own settings object before filling PushDelayMinutes.
                // Tokens whose application or panel row is missing are dropped by the inner joins,
                // so they are absent from the dictionary.
                var settings = IocManager.Instance.Resolve<IServicePackagePeriodicNotificationsSettings>();
                settings.PushDelayMinutes = r.Value<int>("PushDelayMinutes");
                return (Token: r.Value<string>("PushToken"), Settings: settings);
            }, ("Tokens", pushTokens.ToArray())).ToDictionary(o => o.Token, o => o.Settings);
        public IVendorServicePackageWithAdditionalFeatures GetServicePackageWithAdditionalFeaturesForAccountByResidentCode(string residentCode) =>
            GetAdditionalFeatures("SELECT v.SupportIControl FROM Users u JOIN PanelUsers pu ON pu.UserId = u.UserId JOIN Panels p ON p.PanelId = pu.PanelId " +
                "JOIN Accounts a ON a.AccountNumber = p.AccountNumber JOIN Vendors v ON v.VendorId = a.VendorId WHERE u.Role = 'Resident' AND u.ResidentCode = @Key", residentCode);
        public IVendorServicePackageWithAdditionalFeatures GetServicePackageWithAdditionalFeaturesForAccountByAccountIdentifier(string accountIdentifier) =>
            GetAdditionalFeatures("SELECT v.SupportIControl FROM Accounts a JOIN Vendors v ON v.VendorId = a.VendorId WHERE a.AccountNumber = @Key", accountIdentifier);

        /// <summary>The features of the account's vendor (none when there is no such account).</summary>
        private static IVendorServicePackageWithAdditionalFeatures GetAdditionalFeatures(string sql, string key)
        {
            // The features wrapper is returned whether or not a row was found; only
            // AdditionalFeatures tells the two cases apart.
            var features = IocManager.Instance.Resolve<IVendorServicePackageWithAdditionalFeatures>();
            features.AdditionalFeatures = SqlDataAccess.QueryFirst(sql, r => new VendorServicePackageAdditionalFeaturesBralatra { SupportIControl = r.Value<bool>("SupportIControl") }, ("Key", key));
            return features;
        }
    }
}
