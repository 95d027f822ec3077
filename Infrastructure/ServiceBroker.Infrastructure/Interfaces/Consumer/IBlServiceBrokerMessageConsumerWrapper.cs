using System.Collections.Generic;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Payloads;

namespace ServiceBroker.Infrastructure.Interfaces.Consumer
{
    /// <summary>
    /// Hands a queue's payload to its consumers, resolved from the container by registration name.
    /// </summary>
    public interface IBlServiceBrokerMessageConsumerWrapper
    {
        void Init(IList<string> consumerNames);

        /// <summary>
        /// Each consumer's response, by its registration name.
        /// </summary>
        IList<KeyValuePair<string, MessageConsumerResponse>> HandleMessage(IServerMessagePayload payload);
    }
}
