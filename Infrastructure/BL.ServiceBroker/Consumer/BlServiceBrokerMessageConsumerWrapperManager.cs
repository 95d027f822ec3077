/*
 * Chooses a consumer wrapper for a queue by how many consumers the queue names. Exactly one
 * consumer resolves the single-consumer wrapper by its type name, and zero or several resolve the
 * multi-consumer wrapper. On each call a wrapper is resolved and initialised with the queue's
 * consumer list before it is returned.
 */
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using WeR.Infrastructure.Infrastructure.Ioc;

namespace BL.ServiceBroker.Consumer
{
    /// <summary>
    /// The single-consumer wrapper for a queue with one consumer, else the multi-consumer one.
    /// </summary>
    public class BlServiceBrokerMessageConsumerWrapperManager : IBlServiceBrokerMessageConsumerWrapperManager
    {
        public IBlServiceBrokerMessageConsumerWrapper GetWrapper(ConsumerQueueConfiguration queue)
        {
            var wrapper = IocManager.Instance.Resolve<IBlServiceBrokerMessageConsumerWrapper>(queue.Consumers.Count == 1
                ? typeof(SingleConsumerBlServiceBrokerWrapper).Name
                : typeof(MultiConsumerBlServiceBrokerWrapper).Name);
            wrapper.Init(queue.Consumers);
            return wrapper;
        }
    }
}
