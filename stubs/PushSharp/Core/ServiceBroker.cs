// Stand-in for PushSharp (not served): the broker a push service's notifications are queued on. Queued notifications
// are checked and delivered (written to the outbox) while the broker runs; each one raises the success or failure event.
using System;
using System.Collections.Generic;

namespace PushSharp.Core
{
    public delegate void NotificationSuccessDelegate<TNotification>(TNotification notification);

    public delegate void NotificationFailureDelegate<TNotification>(TNotification notification, AggregateException exception);

    public abstract class ServiceBroker<TNotification>
    {
        private readonly Queue<TNotification> _pending = new Queue<TNotification>();
        private bool _running;

        public event NotificationSuccessDelegate<TNotification> OnNotificationSucceeded;
        public event NotificationFailureDelegate<TNotification> OnNotificationFailed;

        public void Start()
        {
            _running = true;
            Flush();
        }

        public void QueueNotification(TNotification notification)
        {
            lock (_pending)
            {
                _pending.Enqueue(notification);
            }
            if (_running)
            {
                Flush();
            }
        }

        /// <summary>Stops the broker once what was queued is delivered (the stand-in never drops queued notifications).</summary>
        public void Stop(bool immediately = false)
        {
            Flush();
            _running = false;
        }

        private void Flush()
        {
            while (true)
            {
                TNotification notification;
                lock (_pending)
                {
                    if (_pending.Count == 0)
                    {
                        return;
                    }
                    notification = _pending.Dequeue();
                }

                try
                {
                    Deliver(notification);
                }
                catch (Exception e)
                {
                    OnNotificationFailed?.Invoke(notification, new AggregateException(e));
                    continue;
                }
                OnNotificationSucceeded?.Invoke(notification);
            }
        }

        /// <summary>Checks the notification (throwing what the push service would answer) and writes it to the outbox.</summary>
        protected abstract void Deliver(TNotification notification);
    }
}
