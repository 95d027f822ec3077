using ServiceBroker.Infrastructure.Dto;

namespace ServiceBroker.Infrastructure.Interfaces.Consumer
{
    /// <summary>
    /// Makes the consumer wrapper for a queue: single or multi consumer.
    /// </summary>
    public interface IBlServiceBrokerMessageConsumerWrapperManager
    {
        IBlServiceBrokerMessageConsumerWrapper GetWrapper(ConsumerQueueConfiguration queue);
    }
}
