using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using System;

namespace BL.ServiceBroker.Consumer
{
    public class FileGenerationTaskReaderServiceConsumer : IServiceBrokerMessageConsumer
    {
        public const string RegistrationName = "FileGenerationTaskReaderServiceConsumer";
        public MessageConsumerResponse HandleMessage(IServerMessagePayload message) => throw new NotImplementedException();
        public void Dispose() => throw new NotImplementedException();
    }
}
