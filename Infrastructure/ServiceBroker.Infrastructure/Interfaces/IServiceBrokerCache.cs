namespace ServiceBroker.Infrastructure.Interfaces
{
    /// <summary>
    /// The publisher proxies of the channels, by name.
    /// </summary>
    public interface IServiceBrokerCache
    {
        IPaganiniPublisherProxy GetPublisherProxy(string logicUnitId);
    }
}
