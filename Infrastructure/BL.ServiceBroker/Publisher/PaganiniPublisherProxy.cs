using System.Collections.Generic;
using System.Threading.Tasks;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Publisher;

namespace BL.ServiceBroker.Publisher
{
    /// <summary>
    /// Hands on to the publisher that the service-broker cache keeps; disposing it leaves that publisher open.
    /// </summary>
    public class PaganiniPublisherProxy : IPaganiniPublisherProxyManaged
    {
        private IPaganiniPublisher _publisher;

        public void Init(IPaganiniPublisher publisher)
        {
            _publisher = publisher;
        }

        public Task<IEnumerable<MessageConsumerResponse>> Publish(IServerMessage serverMessage) =>
            _publisher.Publish(serverMessage);

        public void Dispose()
        {
        }
    }
}
