using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;

namespace BL.ServiceBroker.ServerMessage
{
    /// <summary>
    /// Wraps a payload into a server message whose header starts as a copy of the payload's.
    /// </summary>
    public class ServerMessageBuilder : IServerMessageBuilder
    {
        public IServerMessage Build(IServerMessagePayload payload)
        {
            payload.Header ??= new ServerMessageHeader();

            return new ServerMessage
            {
                Header = new ServerMessageHeader
                {
                    MessageType = payload.Header.MessageType,
                    DelayTime = payload.Header.DelayTime,
                    RetryCount = payload.Header.RetryCount
                },
                Payload = payload
            };
        }
    }
}
