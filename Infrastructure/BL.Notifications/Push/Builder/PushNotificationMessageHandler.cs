using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.ServiceBroker.Dto;

namespace BL.Notifications.Push.Builder
{
    /// <summary>The notification handler's message sending the alert by a push notification, when the alert goes by it.</summary>
    public class PushNotificationMessageHandler : INotificationMessageHandler
    {
        public IServerMessagePayload BuildNotificationMessagePayload(NotificationMessageDto notification) =>
            notification.PushNotification ? notification.ToPayload(NotificationTypes.Push) : null;
    }
}
