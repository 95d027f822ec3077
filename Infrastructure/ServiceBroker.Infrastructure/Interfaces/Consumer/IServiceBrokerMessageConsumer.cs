using System;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Payloads;

namespace ServiceBroker.Infrastructure.Interfaces.Consumer
{
    /// <summary>
    /// Handles the messages of one broker queue.
    /// </summary>
    public interface IServiceBrokerMessageConsumer : IDisposable
    {
        MessageConsumerResponse HandleMessage(IServerMessagePayload message);
    }
}
