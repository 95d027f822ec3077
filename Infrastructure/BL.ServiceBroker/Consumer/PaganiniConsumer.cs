using System.Collections.Generic;
using System.Linq;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Managment;

namespace BL.ServiceBroker.Consumer
{
    /// <summary>
    /// Listens, while it lives, on the queues that its logic unit's channel feeds (e.g. an event-uploader subscriber's).
    /// A logic unit that the queue configuration doesn't name (an event-uploader subscriber's, made from the database)
    /// gets a queue of its own, named after it, consumed by the consumer registered under its service identifier.
    /// </summary>
    public class PaganiniConsumer : IPaganiniConsumer
    {
        private readonly IListenerManager _listenerManager;
        private readonly IQueueConfigurationLoader _queueConfigurationLoader;
        private string _channel;

        public PaganiniConsumer(IListenerManager listenerManager, IQueueConfigurationLoader queueConfigurationLoader)
        {
            _listenerManager = listenerManager;
            _queueConfigurationLoader = queueConfigurationLoader;
        }

        public void Init(string logicUnitId, PaganiniLoadingParamters paramters)
        {
            _channel = logicUnitId;
            var configuration = _queueConfigurationLoader.Load();
            if (!string.IsNullOrEmpty(paramters?.ServiceIdentifier) && !configuration.GetQueues(_channel).Any())
            {
                // a new list, so that those reading the old one meanwhile aren't disturbed
                configuration.Queues = new List<ConsumerQueueConfiguration>(configuration.Queues)
                {
                    new ConsumerQueueConfiguration { Queue = _channel, Consumers = { paramters.ServiceIdentifier }, Channels = { _channel } }
                };
            }
            _listenerManager.StartListeners(_channel);
        }

        public void Dispose()
        {
            if (_channel != null)
                _listenerManager.StopListeners(_channel);
        }
    }
}
