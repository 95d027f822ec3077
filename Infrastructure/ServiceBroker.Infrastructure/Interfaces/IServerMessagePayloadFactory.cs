using ServiceBroker.Infrastructure.Interfaces.Payloads;

namespace ServiceBroker.Infrastructure.Interfaces
{
    /// <summary>
    /// Creates empty payloads by payload interface.
    /// </summary>
    public interface IServerMessagePayloadFactory
    {
        T Build<T>() where T : IServerMessagePayload;
    }
}
