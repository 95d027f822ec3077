namespace ServiceBroker.Infrastructure.Interfaces.Publisher
{
    /// <summary>
    /// A publisher proxy over a publisher that the service-broker cache owns: disposing the proxy leaves the publisher open.
    /// </summary>
    public interface IPaganiniPublisherProxyManaged : IPaganiniPublisherProxy
    {
        void Init(IPaganiniPublisher publisher);
    }
}
