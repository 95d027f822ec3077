using ServiceBroker.Infrastructure.Enums;

namespace ServiceBroker.Infrastructure.Dto
{
    /// <summary>
    /// A consumer's answer to a message.
    /// </summary>
    public class MessageConsumerResponse
    {
        public MessageConsumerResponseTypes ResponseType { get; set; }

        public static MessageConsumerResponse CreateOk() =>
            new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.Ok };

        public static MessageConsumerResponse Nack() =>
            new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.Failed };

        /// <summary>
        /// True when the consumer took the message (Ok or ConsumeSucceeded).
        /// </summary>
        public bool IsSuccessResponse() =>
            ResponseType == MessageConsumerResponseTypes.Ok || ResponseType == MessageConsumerResponseTypes.ConsumeSucceeded;

        public override string ToString() => ResponseType.ToString();
    }
}
