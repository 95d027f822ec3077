/*
 * Pairs a header with a payload; ServerMessageBuilder fills both, and ServerMessageSerializer
 * names the payload's concrete type.
 */
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;

namespace BL.ServiceBroker.ServerMessage
{
    public class ServerMessage : IServerMessage
    {
        public ServerMessageHeader Header { get; set; }
        public IServerMessagePayload Payload { get; set; }
    }
}
