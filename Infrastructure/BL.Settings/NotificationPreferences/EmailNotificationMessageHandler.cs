using ServiceBroker.Infrastructure.Interfaces.Payloads;
using System;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.ServiceBroker.Dto;

namespace BL.Settings.NotificationPreferences
{
    public class EmailNotificationMessageHandler : INotificationMessageHandler
    {
        public IServerMessagePayload BuildNotificationMessagePayload(NotificationMessageDto notification) => throw new NotImplementedException();
    }
}
