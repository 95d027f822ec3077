// Types of ServiceBroker.Infrastructure.Interfaces.Payloads.ClientUpdates that nothing but a CoreIocInstaller registration names.
namespace ServiceBroker.Infrastructure.Interfaces.Payloads.ClientUpdates
{
    public interface IClientUpdatesServerMessagePayloadFactory
    {
    }
}
