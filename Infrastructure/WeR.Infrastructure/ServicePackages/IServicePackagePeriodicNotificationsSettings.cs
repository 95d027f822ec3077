using WeR.Infrastructure.Interfaces.Notification;

namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// A service package's settings for periodic push notifications.
    /// </summary>
    public interface IServicePackagePeriodicNotificationsSettings
    {
        /// <summary>
        /// How long (seconds) pushes to a token are held back after the push service answered with the given action.
        /// </summary>
        int CalculatePushDelay(PushNotificationResponseActionEnum responseAction);
    }
}
