namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// The settings a service package gives its accounts.
    /// </summary>
    public class ServicePackageDefaultSettings
    {
        /// <summary>
        /// The affiliated alarm centre the package's accounts are reported to; empty when none.
        /// </summary>
        public string Affiliated { get; set; }

        public bool NotificationAddApplicationLink { get; set; }
        public bool NotificationAddLocationDetails { get; set; }
    }
}
