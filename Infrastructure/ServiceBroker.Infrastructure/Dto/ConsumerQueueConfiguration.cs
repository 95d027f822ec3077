using System.Collections.Generic;

namespace ServiceBroker.Infrastructure.Dto
{
    /// <summary>
    /// One broker queue of the queue configuration: the consumers (their registration names) that its messages are
    /// handed to, and the publisher channels (the names given to GetPublisherProxy) that feed it.
    /// </summary>
    public class ConsumerQueueConfiguration
    {
        public string Queue { get; set; }
        public List<string> Consumers { get; set; } = new List<string>();
        public List<string> Channels { get; set; } = new List<string>();
    }
}
