using ServiceBroker.Infrastructure.Dto;

namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// The payload of a message sent through the service broker.
    /// </summary>
    public interface IServerMessagePayload
    {
        ServerMessageHeader Header { get; set; }
    }
}
