using System.Collections.Generic;
using ServiceBroker.Infrastructure.Dto;

namespace ServiceBroker.Infrastructure.Interfaces.Managment
{
    /// <summary>
    /// The broker queues and which publisher channels feed which consumers.
    /// </summary>
    public interface IQueueConfiguration
    {
        List<ConsumerQueueConfiguration> Queues { get; set; }

        /// <summary>
        /// The queues that a message published to <paramref name="channel"/> is put on.
        /// </summary>
        IEnumerable<ConsumerQueueConfiguration> GetQueues(string channel);
    }
}
