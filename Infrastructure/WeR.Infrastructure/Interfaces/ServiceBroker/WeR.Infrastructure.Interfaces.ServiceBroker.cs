// Types of WeR.Infrastructure.Interfaces.ServiceBroker that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.ServiceBroker
{
    public interface IServiceBrokerDataAccess
    {
    }
}
