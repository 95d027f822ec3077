/*
 * Looks up service packages: an account's package with its default settings, periodic notification
 * settings keyed by mobile push token, and a package with its vendor's additional features, found
 * by resident code or by account identifier.
 */
namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// Service packages' data.
    /// </summary>
    public interface IServicePackageDataAccess
    {
        ServicePackageData GetPackageForAccount(string account);
        Dictionary<string, IServicePackagePeriodicNotificationsSettings> GetServicePackagePeriodicNotificationsSettingsByMobilePushToken(List<string> pushTokens);
        WeR.Infrastructure.ServicePackages.IVendorServicePackageWithAdditionalFeatures GetServicePackageWithAdditionalFeaturesForAccountByResidentCode(string residentCode);
        WeR.Infrastructure.ServicePackages.IVendorServicePackageWithAdditionalFeatures GetServicePackageWithAdditionalFeaturesForAccountByAccountIdentifier(string accountIdentifier);
    }
}
