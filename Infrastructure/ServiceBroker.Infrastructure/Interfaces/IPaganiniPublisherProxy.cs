using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ServiceBroker.Infrastructure.Dto;

namespace ServiceBroker.Infrastructure.Interfaces
{
    /// <summary>
    /// Publishes messages to one logic unit's channel; the answers are the consumers' responses.
    /// </summary>
    public interface IPaganiniPublisherProxy : IDisposable
    {
        Task<IEnumerable<MessageConsumerResponse>> Publish(IServerMessage serverMessage);
    }
}
