using System.Collections.Generic;
using System.Threading.Tasks;
using ServiceBroker.Infrastructure.Dto;

namespace ServiceBroker.Infrastructure.Interfaces.Managment
{
    /// <summary>
    /// Puts a message published to a channel on every queue the channel feeds.
    /// </summary>
    public interface IPublisherManager
    {
        Task<IEnumerable<MessageConsumerResponse>> Publish(string channel, IServerMessage serverMessage);
    }
}
