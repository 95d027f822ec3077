// Stand-in for the service-broker server that the product publishes to (not named, can't be had here):
// in-process named queues with delayed delivery and acknowledgement.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Broker
{
    /// <summary>
    /// A message taken from a queue and not yet acknowledged.
    /// </summary>
    public sealed class BrokerDelivery
    {
        internal BrokerDelivery(string queue, string body, DateTime dueUtc)
        {
            Queue = queue;
            Body = body;
            DueUtc = dueUtc;
        }

        public string Queue { get; }
        public string Body { get; }
        internal DateTime DueUtc { get; set; }
    }

    /// <summary>
    /// Named queues. A published message is delivered once its delay has passed; a delivery that is
    /// not acknowledged (<see cref="Nack"/>) goes back to its queue after the delay given.
    /// </summary>
    public class BrokerServer
    {
        private readonly object _lock = new object();
        private readonly Dictionary<string, List<BrokerDelivery>> _queues = new Dictionary<string, List<BrokerDelivery>>();
        private int _inFlight;

        public static BrokerServer Instance { get; } = new BrokerServer();

        public void Publish(string queue, string body, TimeSpan delay = default)
        {
            lock (_lock)
            {
                Queue(queue).Add(new BrokerDelivery(queue, body, DateTime.UtcNow + delay));
                Monitor.PulseAll(_lock);
            }
        }

        /// <summary>
        /// The earliest due message of the queue, waiting for one up to <paramref name="timeout"/>; null if none came.
        /// </summary>
        public BrokerDelivery Receive(string queue, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            lock (_lock)
            {
                while (true)
                {
                    var now = DateTime.UtcNow;
                    var messages = Queue(queue);
                    var next = messages.MinBy(o => o.DueUtc);
                    if (next != null && next.DueUtc <= now)
                    {
                        messages.Remove(next);
                        _inFlight++;
                        return next;
                    }

                    if (now >= end)
                        return null;

                    var wait = end - now;
                    if (next != null && next.DueUtc - now < wait)
                        wait = next.DueUtc - now;
                    Monitor.Wait(_lock, wait);
                }
            }
        }

        public void Ack(BrokerDelivery delivery)
        {
            lock (_lock)
            {
                _inFlight--;
                Monitor.PulseAll(_lock);
            }
        }

        public void Nack(BrokerDelivery delivery, TimeSpan redeliverAfter)
        {
            lock (_lock)
            {
                _inFlight--;
                delivery.DueUtc = DateTime.UtcNow + redeliverAfter;
                Queue(delivery.Queue).Add(delivery);
                Monitor.PulseAll(_lock);
            }
        }

        /// <summary>
        /// True when no queue holds a message and none is being handled.
        /// </summary>
        public bool IsDrained
        {
            get
            {
                lock (_lock)
                {
                    return _inFlight == 0 && _queues.Values.All(o => o.Count == 0);
                }
            }
        }

        private List<BrokerDelivery> Queue(string name)
        {
            if (!_queues.TryGetValue(name, out var messages))
                _queues[name] = messages = new List<BrokerDelivery>();
            return messages;
        }
    }
}
