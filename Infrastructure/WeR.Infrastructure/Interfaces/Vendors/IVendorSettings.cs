/*
 * All members are get-only: two strings plus the affiliated-account and monitoring-notification
 * groups, none settable through this interface.
 */
namespace WeR.Infrastructure.Interfaces.Vendors
{
    /// <summary>
    /// A vendor's settings.
    /// </summary>
    public interface IVendorSettings
    {
        string MonitoringStationPendingStatus { get; }
        string ResetPasswordFullLink { get; }
        IAffiliatedSettings AffiliatedSettings { get; }
        INotificationMonitoringSettings NotificationMonitoringSettings { get; }
    }
}
