using ServiceBroker.Infrastructure.Dto;

namespace ServiceBroker.Infrastructure.Interfaces.Consumer
{
    /// <summary>
    /// A consumer that handles the payloads of type <typeparamref name="TPayload"/>.
    /// </summary>
    public interface IServiceBrokerMessageConsumerBlMessageHandler<TPayload> : IServiceBrokerMessageConsumer
    {
        MessageConsumerResponse HandleMessage(TPayload message);
    }
}
