// Types of BL.ServiceBroker.ServerMessage.Payload.ClientUpdates that nothing but a CoreIocInstaller registration names.
using ServiceBroker.Infrastructure.Interfaces.Payloads.ClientUpdates;

namespace BL.ServiceBroker.ServerMessage.Payload.ClientUpdates
{
    public class ClientUpdatesServerMessagePayloadFactory : IClientUpdatesServerMessagePayloadFactory
    {
    }
}
