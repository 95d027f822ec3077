using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Payloads;

namespace ServiceBroker.Infrastructure.Interfaces.Consumer
{
    /// <summary>
    /// Handles the messages of a channel, read as their payload type.
    /// </summary>
    public interface IServiceBrokerMessageConsumerBl<in T> : IServiceBrokerMessageConsumer where T : IServerMessagePayload
    {
        MessageConsumerResponse HandleMessage(T message);
    }
}
