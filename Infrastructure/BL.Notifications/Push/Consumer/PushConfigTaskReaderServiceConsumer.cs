using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using System;

namespace BL.Notifications.Push.Consumer
{
    public class PushConfigTaskReaderServiceConsumer : IServiceBrokerMessageConsumer
    {
        public const string RegistrationName = "PushConfigTaskReaderServiceConsumer";
        public MessageConsumerResponse HandleMessage(IServerMessagePayload message) => throw new NotImplementedException();
        public void Dispose() => throw new NotImplementedException();
    }
}
