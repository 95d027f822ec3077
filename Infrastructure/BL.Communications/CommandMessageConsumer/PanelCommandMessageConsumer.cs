using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using System;

namespace BL.Communications.CommandMessageConsumer
{
    public class PanelCommandMessageConsumer : IServiceBrokerMessageConsumer
    {
        public const string RegistrationName = "PanelCommandMessageConsumer";
        public MessageConsumerResponse HandleMessage(IServerMessagePayload message) => throw new NotImplementedException();
        public void Dispose() => throw new NotImplementedException();
    }
}
