using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ServiceBroker.Infrastructure.Dto;

namespace ServiceBroker.Infrastructure.Interfaces
{
    /// <summary>
    /// Publishes messages to one channel.
    /// </summary>
    public interface IPaganiniPublisherProxy : IDisposable
    {
        /// <summary>
        /// Publishes the message; the answers of the consumers it reached.
        /// </summary>
        Task<List<MessageConsumerResponse>> Publish(IServerMessage message);
    }
}
