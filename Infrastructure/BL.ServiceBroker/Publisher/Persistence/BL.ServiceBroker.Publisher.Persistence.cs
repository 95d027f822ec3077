using ServiceBroker.Infrastructure.Interfaces.Publisher;

namespace BL.ServiceBroker.Publisher.Persistence
{
    // Named only by CoreIocInstaller's registrations.

    public class ServiceBrokerPublisherPersistence : IServiceBrokerPublisherPersistence
    {
    }
}
