using System;

namespace ServiceBroker.Infrastructure.Dto
{
    /// <summary>
    /// A consumer's response to a message taken from a queue.
    /// </summary>
    public class MessageHandledEventArgs : EventArgs
    {
        public MessageHandledEventArgs(string queue, string consumerName, MessageConsumerResponse response)
        {
            Queue = queue;
            ConsumerName = consumerName;
            Response = response;
        }

        public string Queue { get; }
        public string ConsumerName { get; }
        public MessageConsumerResponse Response { get; }
    }
}
