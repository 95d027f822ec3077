/*
 * Binds a publisher to one channel, the logic-unit id given to Init, and passes each message to
 * IPublisherManager.Publish for that channel. Init must run first, because until then the channel
 * is null. Dispose releases nothing, since this class owns nothing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Managment;
using ServiceBroker.Infrastructure.Interfaces.Publisher;

namespace BL.ServiceBroker.Publisher
{
    /// <summary>
    /// Publishes to one logic unit's channel (the name the publisher proxy was asked for).
    /// </summary>
    public class PaganiniPublisher : IPaganiniPublisher
    {
        private readonly IPublisherManager _publisherManager;
        private string _channel;

        public PaganiniPublisher(IPublisherManager publisherManager)
        {
            _publisherManager = publisherManager;
        }

        public void Init(string logicUnitId, PaganiniLoadingParamters paramters)
        {
            _channel = logicUnitId;
        }

        public Task<IEnumerable<MessageConsumerResponse>> Publish(IServerMessage serverMessage) =>
            _publisherManager.Publish(_channel, serverMessage);

        public void Dispose()
        {
        }
    }
}
