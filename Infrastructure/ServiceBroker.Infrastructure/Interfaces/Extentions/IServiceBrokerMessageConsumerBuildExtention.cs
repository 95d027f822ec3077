using ServiceBroker.Infrastructure.Interfaces.Consumer;

namespace ServiceBroker.Infrastructure.Interfaces.Extentions
{
    /// <summary>
    /// Completes a consumer after it is resolved for a queue; <paramref name="id"/> is the consumer's registration name.
    /// </summary>
    public interface IServiceBrokerMessageConsumerBuildExtention
    {
        void Update(IServiceBrokerMessageConsumer consumer, string id);
    }
}
