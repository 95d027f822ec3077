namespace WeR.Infrastructure.Interfaces.Vendors
{
    /// <summary>
    /// A vendor's settings.
    /// </summary>
    public interface IVendorSettings
    {
        string MonitoringStationPendingStatus { get; }
        string ResetPasswordFullLink { get; }
        IAffiliatedVendorSettings AffiliatedSettings { get; }
        INotificationMonitoringVendorSettings NotificationMonitoringSettings { get; }
    }
}
