using ServiceBroker.Infrastructure.Enums;

namespace ServiceBroker.Infrastructure.Dto
{
    /// <summary>
    /// The header of a server message and of its payload: the message type, the delay before delivery (ms)
    /// and how many times delivery was retried.
    /// </summary>
    public class ServerMessageHeader
    {
        public ServerMessageTypes MessageType { get; set; }
        public int DelayTime { get; set; }
        public int RetryCount { get; set; }
    }
}
