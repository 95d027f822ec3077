namespace ServiceBroker.Infrastructure.Interfaces.Publisher
{
    // Named only by CoreIocInstaller's registrations.

    public interface IServiceBrokerPublisherPersistence
    {
    }
}
