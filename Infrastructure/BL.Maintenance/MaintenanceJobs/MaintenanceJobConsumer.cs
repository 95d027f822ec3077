using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using System;

namespace BL.Maintenance.MaintenanceJobs
{
    public class MaintenanceJobConsumer : IServiceBrokerMessageConsumer
    {
        public const string RegistrationName = "MaintenanceJobConsumer";
        public MessageConsumerResponse HandleMessage(IServerMessagePayload message) => throw new NotImplementedException();
        public void Dispose() => throw new NotImplementedException();
    }
}
