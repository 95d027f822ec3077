using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using System;

namespace BL.Settings.PanelCommandManager
{
    public class PanelCommandManagerJobConsumer : IServiceBrokerMessageConsumer
    {
        public const string RegistrationName = "PanelCommandManagerJobConsumer";
        public MessageConsumerResponse HandleMessage(IServerMessagePayload message) => throw new NotImplementedException();
        public void Dispose() => throw new NotImplementedException();
    }
}
