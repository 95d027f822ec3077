// Types of BL.Settings.Vendor that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Account;
using WeR.Infrastructure.Interfaces.Settings.NotificationPreferences;
using WeR.Infrastructure.Interfaces.Vendors;
using WeR.Infrastructure.ServicePackages;

namespace BL.Settings.Vendor
{
    /// <summary>
    /// VendorName is a single string beside the per-language VendorNames, whose lookup falls back
    /// to language 1; nothing here keeps the two in step.
    /// </summary>
    public class Vendor : IVendor
    {
        public string VendorName { get; set; }
        public string VendorExternalId { get; set; }
        public IVendorNames VendorNames { get; set; }
        public IAccountStatuses AccountStatuses { get; set; }
    }

    public class VendorAddOrUpdateValidatiorExternalId : IVendorAddOrUpdateValidatior
    {
    }

    public class VendorEulaRecord : IVendorEulaRecord
    {
    }

    /// <summary>
    /// Four independent settable values; AffiliatedSettings and NotificationMonitoringSettings stay
    /// null until assigned.
    /// </summary>
    public class VendorSettings : IVendorSettings
    {
        public string MonitoringStationPendingStatus { get; set; }
        /// <summary>
        /// A plain string; nothing here checks that it is a well-formed link.
        /// </summary>
        public string ResetPasswordFullLink { get; set; }
        public IAffiliatedSettings AffiliatedSettings { get; set; }
        public INotificationMonitoringSettings NotificationMonitoringSettings { get; set; }
    }

    public class VendorSettingsNotificationsSettings : IVendorSettingsNotificationsSettings
    {
    }

    /// <summary>
    /// Declares no members; it and the other empty classes here add nothing to their interfaces.
    /// </summary>
    public class VendorValidator : IVendorValidator
    {
    }

    public class VendorsDefaultHandler : IVendorsDefaultHandler
    {
    }

    public class VendorsHandler : IVendorsHandler
    {
    }
}
