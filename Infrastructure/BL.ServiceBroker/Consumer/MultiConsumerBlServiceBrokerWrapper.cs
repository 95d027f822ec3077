/*
 * Runs every named consumer through SingleConsumerBlServiceBrokerWrapper.HandleMessage, one after
 * another, and gives back one name-and-response pair per consumer in list order.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;

namespace BL.ServiceBroker.Consumer
{
    /// <summary>
    /// Hands a queue's payload to each of its consumers in turn.
    /// </summary>
    public class MultiConsumerBlServiceBrokerWrapper : IBlServiceBrokerMessageConsumerWrapper
    {
        private IList<string> _consumerNames;

        public void Init(IList<string> consumerNames)
        {
            _consumerNames = consumerNames;
        }

        /// <summary>
        /// ToList runs the consumers immediately. A consumer that fails gets InternalError in its
        /// own pair and does not stop the rest. An empty name list gives an empty result, which
        /// ConsumerListener acknowledges.
        /// </summary>
        public IList<KeyValuePair<string, MessageConsumerResponse>> HandleMessage(IServerMessagePayload payload) =>
            _consumerNames.Select(o => SingleConsumerBlServiceBrokerWrapper.HandleMessage(o, payload)).ToList();
    }
}
