using WeR.Infrastructure.Interfaces.Settings.Adl;

namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// The settings a service package gives its accounts.
    /// </summary>
    public class ServicePackageDefaultSettings : IServicePackageDefaultSettings
    {
        /// <summary>
        /// The affiliated alarm centre the package's accounts are reported to; empty when none.
        /// </summary>
        public string Affiliated { get; set; }

        /// <summary>
        /// The registration name of the monitoring-station handler of the package's new accounts; empty when none.
        /// </summary>
        public string MonitoringStation { get; set; }

        public IDefaultEmergencyCallSettings DefaultEmergencyCallSettings { get; set; }

        public bool NotificationAddApplicationLink { get; set; }
        public bool NotificationAddLocationDetails { get; set; }
    }
}
