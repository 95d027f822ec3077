using System;
using ServiceBroker.Infrastructure.Interfaces;

namespace ServiceBroker.Infrastructure.Cache
{
    /// <summary>
    /// The publisher proxies and consumers of the service broker, by logic-unit id.
    /// </summary>
    public class ServiceBrokerCache : IServiceBrokerCache
    {
        public static ServiceBrokerCache Instance { get; } = new ServiceBrokerCache();

        public IPaganiniPublisherProxy GetPublisherProxy(string logicUnitId)
        {
            throw new NotImplementedException();
        }
    }
}
