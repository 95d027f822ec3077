using ServiceBroker.Infrastructure.Interfaces.Payloads;

namespace ServiceBroker.Infrastructure.Interfaces
{
    /// <summary>
    /// Wraps a payload into a server message ready to publish.
    /// </summary>
    public interface IServerMessageBuilder
    {
        IServerMessage Build(IServerMessagePayload payload);
    }
}
