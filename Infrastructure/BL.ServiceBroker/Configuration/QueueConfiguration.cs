using System.Collections.Generic;
using System.Linq;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Managment;

namespace BL.ServiceBroker.Configuration
{
    /// <summary>
    /// The broker queues and which publisher channels feed which consumers (queues.json).
    /// </summary>
    public class QueueConfiguration : IQueueConfiguration
    {
        public List<ConsumerQueueConfiguration> Queues { get; set; } = new List<ConsumerQueueConfiguration>();

        public IEnumerable<ConsumerQueueConfiguration> GetQueues(string channel) =>
            Queues.Where(o => o.Channels.Contains(channel)).ToList();
    }
}
