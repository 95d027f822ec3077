using WeR.Infrastructure.Interfaces.Notification;

namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// A service package's settings for periodic push notifications.
    /// </summary>
    public interface IServicePackagePeriodicNotificationsSettings
    {
        /// <summary>The minutes pushes to a token wait when the push service asks to slow down.</summary>
        int PushDelayMinutes { get; set; }

        /// <summary>
        /// How long (minutes) pushes to a token are held back after the push service answered with the given action.
        /// </summary>
        int CalculatePushDelay(PushNotificationResponseActionEnum responseAction);
    }
}
