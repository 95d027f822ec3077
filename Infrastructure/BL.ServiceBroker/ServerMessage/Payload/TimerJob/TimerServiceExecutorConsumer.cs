using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using System;

namespace BL.ServiceBroker.ServerMessage.Payload.TimerJob
{
    public class TimerServiceExecutorConsumer : IServiceBrokerMessageConsumer
    {
        public const string RegistrationName = "TimerServiceExecutorConsumer";
        public MessageConsumerResponse HandleMessage(IServerMessagePayload message) => throw new NotImplementedException();
        public void Dispose() => throw new NotImplementedException();
    }
}
