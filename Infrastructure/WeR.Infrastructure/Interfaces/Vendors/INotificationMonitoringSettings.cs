namespace WeR.Infrastructure.Interfaces.Vendors
{
    /// <summary>
    /// The mail a vendor gets when a new account is to be monitored.
    /// </summary>
    public interface INotificationMonitoringSettings
    {
        string NotificationMonitoringMailBodyTemplate { get; }
        string NotificationMonitoringMailSubject { get; }
        string NotificationMonitoringMailSender { get; }
        string NotificationMonitoringSendMailTo { get; }
    }
}
