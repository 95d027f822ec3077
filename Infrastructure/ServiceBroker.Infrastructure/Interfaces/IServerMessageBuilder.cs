using ServiceBroker.Infrastructure.Interfaces.Payloads;

namespace ServiceBroker.Infrastructure.Interfaces
{
    /// <summary>
    /// Wraps a payload into a message.
    /// </summary>
    public interface IServerMessageBuilder
    {
        IServerMessage Build(IServerMessagePayload payload);
    }
}
