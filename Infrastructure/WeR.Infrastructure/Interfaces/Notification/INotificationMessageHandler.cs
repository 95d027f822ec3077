using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.ServiceBroker.Dto;

namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// Builds the notification-queue message of an alert for one channel (none when the channel doesn't send it).
    /// </summary>
    public interface INotificationMessageHandler
    {
        IServerMessagePayload BuildNotificationMessagePayload(NotificationMessageDto notification);
    }
}
