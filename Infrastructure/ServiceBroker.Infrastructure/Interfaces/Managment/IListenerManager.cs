using System;
using ServiceBroker.Infrastructure.Dto;

namespace ServiceBroker.Infrastructure.Interfaces.Managment
{
    /// <summary>
    /// Runs one listener per configured queue, each handing the queue's messages to its consumers.
    /// </summary>
    public interface IListenerManager
    {
        /// <summary>
        /// Raised for each consumer's response to a message taken by a listener this manager started.
        /// </summary>
        event EventHandler<MessageHandledEventArgs> MessageHandled;

        /// <summary>
        /// True when no queue holds a message and none is being handled.
        /// </summary>
        bool IsDrained { get; }

        void StartListeners();
        void StartListeners(string channel);
        void StopListeners();
        void StopListeners(string channel);
    }
}
