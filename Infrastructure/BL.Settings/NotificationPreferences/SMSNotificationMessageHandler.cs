using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.ServiceBroker.Dto;

namespace BL.Settings.NotificationPreferences
{
    /// <summary>The notification handler's message sending the alert by an SMS, when the alert goes by it.</summary>
    public class SMSNotificationMessageHandler : INotificationMessageHandler
    {
        public IServerMessagePayload BuildNotificationMessagePayload(NotificationMessageDto notification) =>
            notification.SmsNotification ? notification.ToPayload(NotificationTypes.SMS) : null;
    }
}
