namespace ServiceBroker.Infrastructure.Interfaces
{
    /// <summary>
    /// The publishers and consumers of the service broker, by logic-unit id.
    /// </summary>
    public interface IServiceBrokerCache
    {
        IPaganiniPublisherProxy GetPublisherProxy(string logicUnitId);
    }
}
