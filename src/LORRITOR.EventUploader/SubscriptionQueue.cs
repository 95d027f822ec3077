/*
 * Thread-safe FIFO of messages waiting to be retried, built on a ConcurrentQueue. Producers call
 * Add. Get drains from the head only while the head's NextRetry has passed, so a head that is not
 * yet due holds back every message behind it, even due ones.
 */
using LORRITOR.Bumblebee.Events;
using System.Collections.Concurrent;

namespace LORRITOR.EventUploader
{
    /// <summary>
    /// Subscription queue - holds messages waiting to be sent again.
    /// Get removes and returns the messages at the head of the queue whose retry time has come.
    /// </summary>
    public  class SubscriptionQueue<TMessageType>
    {
        ConcurrentQueue<SubscriptionQueueMessage<TMessageType>> _queue;
        public int Count => _queue.Count();

        public SubscriptionQueue()
        {
            _queue = new ConcurrentQueue<SubscriptionQueueMessage<TMessageType>>();
        }

        public void Add(SubscriptionQueueMessage<TMessageType> message)
        {
            _queue.Enqueue(message);
        }

        /// <summary>
        /// Returns null instead of throwing when the queue is empty.
        /// </summary>
        public SubscriptionQueueMessage<TMessageType> Peek()
        {
            SubscriptionQueueMessage<TMessageType> firstFailedEvent = null;
            _queue.TryPeek(out firstFailedEvent);

            return firstFailedEvent;
        }

        public IEnumerable<SubscriptionQueueMessage<TMessageType>> Get()
        {
            // The time is captured once, so every message in one call is compared against the same
            // instant.
            DateTimeOffset _now = DateTimeOffset.Now;
            List<SubscriptionQueueMessage<TMessageType>> result = new List<SubscriptionQueueMessage<TMessageType>>();
            SubscriptionQueueMessage<TMessageType> item = null;

            if (_queue.Count > 0)
            {
                SubscriptionQueueMessage<TMessageType> firstFailedEvent = Peek();
                if (firstFailedEvent != null)
                {
                    // Example: heads due 5s ago, 1s ago and in 10s; the first two are returned and
                    // the loop stops at the third.
                    while (firstFailedEvent.NextRetry <= _now)
                    {

                        if (_queue.TryDequeue(out item))
                        {
                            result.Add(item);
                        }

                        // Without this break, Peek would return null on an empty queue and the
                        // next NextRetry read would throw.
                        if(_queue.Count <= 0)
                        {
                            break;
                        }

                        firstFailedEvent = Peek();       
                    }
                }
            }
            return result;
        }
    }
}
