// Types of BL.Settings.Adl that nothing but a CoreIocInstaller registration names.
using System;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Settings.Adl;
using WeR.Infrastructure.Interfaces.Vendors;

namespace BL.Settings.Adl
{
    /// <summary>
    /// Carries a single phone number for the active emergency call vendor, kept as a string with no
    /// format check.
    /// </summary>
    public class ActiveEmergencyCallVendorSettings : IActiveEmergencyCallVendorSettings
    {
        public string PhoneNumber { get; set; }
    }

    /// <summary>
    /// Default address, city, state, zip and template for affiliated accounts; each stays null
    /// until set.
    /// </summary>
    public class AffiliatedSettings : IAffiliatedSettings
    {
        public string AffiliatedDefaultAccountAddress { get; set; }
        public string AffiliatedDefaultAccountCity { get; set; }
        public string AffiliatedDefaultAccountTemplate { get; set; }
        public string AffiliatedDefaultAccountState { get; set; }
        public string AffiliatedDefaultAccountZip { get; set; }
    }

    public class BaseADLMessage : IBaseADLMessage
    {
        public string panelAccount { get; set; }
    }

    /// <summary>
    /// Declares no members.
    /// </summary>
    public class DefaultEmergencyCallSettings : IDefaultEmergencyCallSettings
    {
    }

    /// <summary>
    /// Template, subject, sender and recipient for notification monitoring mail, all plain strings
    /// with no defaults.
    /// </summary>
    public class NotificationMonitoringSettings : INotificationMonitoringSettings
    {
        public string NotificationMonitoringMailBodyTemplate { get; set; }
        public string NotificationMonitoringMailSubject { get; set; }
        public string NotificationMonitoringMailSender { get; set; }
        public string NotificationMonitoringSendMailTo { get; set; }
    }

    public class PanelBaseDataAdl : IPanelBaseDataAdl
    {
        public int PanelId { get; set; }
        public string PanelSerial { get; set; }
    }

    /// <summary>
    /// GetPoSA fills it per ClusterTbl row, leaving Started or Ended null where the row has none;
    /// ReportActivityLevelExpressAdl then adds the panel-to-server offset to both, and a null stays
    /// null.
    /// </summary>
    public class PanelPoSABaseDataAdl : IPanelPoSABaseDataAdl
    {
        public int DeviceId { get; set; }
        public WeR.Infrastructure.Enums.ActvtTypes ActivityType { get; set; }
        /// <summary>
        /// Null when no Devices row matches the room number, since GetPoSA reads it through a LEFT
        /// JOIN.
        /// </summary>
        public string DeviceLabel { get; set; }
        public DateTime? Started { get; set; }
        public DateTime? Ended { get; set; }
    }

    public class PhoneRegistrationSettings : IPhoneRegistrationSettings
    {
    }

    public class TwilioSettings : ITwilioSettings
    {
    }
}
