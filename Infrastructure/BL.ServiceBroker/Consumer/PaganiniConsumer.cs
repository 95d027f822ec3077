using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Managment;

namespace BL.ServiceBroker.Consumer
{
    /// <summary>
    /// Listens, while it lives, on the queues that its logic unit's channel feeds (e.g. an event-uploader subscriber's).
    /// </summary>
    public class PaganiniConsumer : IPaganiniConsumer
    {
        private readonly IListenerManager _listenerManager;
        private string _channel;

        public PaganiniConsumer(IListenerManager listenerManager)
        {
            _listenerManager = listenerManager;
        }

        public void Init(string logicUnitId, PaganiniLoadingParamters paramters)
        {
            _channel = logicUnitId;
            _listenerManager.StartListeners(_channel);
        }

        public void Dispose()
        {
            if (_channel != null)
                _listenerManager.StopListeners(_channel);
        }
    }
}
