using System;
using ServiceBroker.Infrastructure.Dto;

namespace ServiceBroker.Infrastructure.Interfaces.Consumer
{
    /// <summary>
    /// Takes the messages of one queue and hands each to the queue's consumers, acknowledging or redelivering it.
    /// </summary>
    public interface IQueueConsumerListener
    {
        event EventHandler<MessageHandledEventArgs> MessageHandled;

        void Start(ConsumerQueueConfiguration queue);

        /// <summary>
        /// Stops taking messages, once the message being handled is done.
        /// </summary>
        void Stop();
    }
}
