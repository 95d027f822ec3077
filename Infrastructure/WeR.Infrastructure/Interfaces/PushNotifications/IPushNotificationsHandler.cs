namespace WeR.Infrastructure.Interfaces.PushNotifications
{
    /// <summary>
    /// Push registrations of devices.
    /// </summary>
    public interface IPushNotificationsHandler
    {
        void RemoveUnavailablePushToken(string expiredDeviceSubscriptionId);
    }
}
