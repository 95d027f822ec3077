using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.ServiceBroker.Dto;

namespace BL.Settings.NotificationPreferences
{
    /// <summary>The notification handler's message sending the alert by an e-mail, when the alert goes by it.</summary>
    public class EmailNotificationMessageHandler : INotificationMessageHandler
    {
        public IServerMessagePayload BuildNotificationMessagePayload(NotificationMessageDto notification) =>
            notification.EmailNotification ? notification.ToPayload(NotificationTypes.Email) : null;
    }
}
