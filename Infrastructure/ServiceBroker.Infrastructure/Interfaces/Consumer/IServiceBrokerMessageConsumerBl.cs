using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Payloads;

namespace ServiceBroker.Infrastructure.Interfaces.Consumer
{
    /// <summary>
    /// A consumer whose messages carry payloads of one type.
    /// </summary>
    public interface IServiceBrokerMessageConsumerBl<in T> : IServiceBrokerMessageConsumer where T : IServerMessagePayload
    {
        MessageConsumerResponse HandleMessage(T message);
    }
}
