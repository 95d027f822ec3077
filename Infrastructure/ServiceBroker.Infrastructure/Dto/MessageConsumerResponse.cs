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

        public override string ToString() => ResponseType.ToString();
    }
}
