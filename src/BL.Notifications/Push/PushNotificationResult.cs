/*
 * Carries a push notification's result type, which starts as Undefined and can be set afterwards
 * through its public setter.
 */
using WeR.Infrastructure.Interfaces.Notification;

namespace BL.Notifications.Push
{
    public class PushNotificationResult : IPushNotificationResult
    {
        public PushNotificationResult()
        {
            ResponseType = PushNotificationResultTypeEnum.Undefined;
        }
        public PushNotificationResultTypeEnum ResponseType { get; set; }
    }
}
