using System;
using System.Collections.Concurrent;
using ServiceBroker.Infrastructure.Configuration;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Publisher;
using WeR.Infrastructure.Infrastructure.Ioc;

namespace ServiceBroker.Infrastructure.Cache
{
    /// <summary>
    /// Keeps one publisher and one consumer per logic-unit id, made from the container's registrations on first use.
    /// Publisher proxies are handed out over the kept publisher; disposing a proxy leaves the publisher open.
    /// </summary>
    public class ServiceBrokerCache : IServiceBrokerCache
    {
        // Static: the container's singleton and Instance are one cache.
        private static readonly ConcurrentDictionary<(string LogicUnitId, ServiceBrokerConfigurationBrokerTypeEnum BrokerType), IDisposable> _items =
            new ConcurrentDictionary<(string, ServiceBrokerConfigurationBrokerTypeEnum), IDisposable>();

        public static ServiceBrokerCache Instance { get; } = new ServiceBrokerCache();

        public IPaganiniPublisherProxy GetPublisherProxy(string logicUnitId) => GetPublisherProxy(logicUnitId, null);

        public IPaganiniPublisherProxy GetPublisherProxy(string logicUnitId, PaganiniLoadingParamters paramters)
        {
            var proxy = IocManager.Instance.Resolve<IPaganiniPublisherProxyManaged>();
            proxy.Init(GetOrAdd<IPaganiniPublisher>(logicUnitId, ServiceBrokerConfigurationBrokerTypeEnum.Publisher, paramters));
            return proxy;
        }

        public IPaganiniConsumer GetConsumer(string logicUnitId, PaganiniLoadingParamters paramters) =>
            GetOrAdd<IPaganiniConsumer>(logicUnitId, ServiceBrokerConfigurationBrokerTypeEnum.Consumer, paramters);

        /// <summary>
        /// The logic unit's kept publisher or consumer, made again if it was removed.
        /// </summary>
        public T Get<T>(string logicUnitId, ServiceBrokerConfigurationBrokerTypeEnum brokerType) where T : class =>
            brokerType == ServiceBrokerConfigurationBrokerTypeEnum.Consumer
                ? GetConsumer(logicUnitId, null) as T
                : GetOrAdd<IPaganiniPublisher>(logicUnitId, brokerType, null) as T;

        /// <summary>
        /// Closes and forgets the logic unit's publisher or consumer.
        /// </summary>
        public void Remove(string logicUnitId, ServiceBrokerConfigurationBrokerTypeEnum brokerType)
        {
            if (_items.TryRemove((logicUnitId, brokerType), out var item))
                item.Dispose();
        }

        private T GetOrAdd<T>(string logicUnitId, ServiceBrokerConfigurationBrokerTypeEnum brokerType, PaganiniLoadingParamters paramters)
            where T : IDisposable =>
            (T)_items.GetOrAdd((logicUnitId, brokerType), key =>
            {
                var item = IocManager.Instance.Resolve<T>();
                if (item is IPaganiniPublisher publisher)
                    publisher.Init(key.LogicUnitId, paramters);
                else if (item is IPaganiniConsumer consumer)
                    consumer.Init(key.LogicUnitId, paramters);
                return item;
            });
    }
}
