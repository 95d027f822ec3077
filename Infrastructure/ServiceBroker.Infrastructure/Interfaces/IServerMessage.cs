using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Payloads;

namespace ServiceBroker.Infrastructure.Interfaces
{
    /// <summary>
    /// A message as it is published: its header and its payload.
    /// </summary>
    public interface IServerMessage
    {
        ServerMessageHeader Header { get; set; }
        IServerMessagePayload Payload { get; set; }
    }
}
