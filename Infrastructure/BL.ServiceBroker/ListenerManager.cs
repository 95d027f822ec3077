/*
 * Keeps a process-wide table from queue name to its running IQueueConsumerListener. The listeners
 * are started from the queue configuration, either for every queue or for the queues a channel
 * feeds. A start skips any queue that already has a listener, so repeated or overlapping starts
 * never run one queue twice. A stop removes the entries while holding the table's lock and stops
 * the listeners after releasing it. Each listener's MessageHandled is forwarded to one static
 * event, so a handler attached through any ListenerManager instance hears every queue's responses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Broker;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Managment;
using WeR.Infrastructure.Infrastructure.Ioc;

namespace BL.ServiceBroker
{
    /// <summary>
    /// Runs one listener per configured queue; the listeners are the process's, whichever manager started them.
    /// </summary>
    public class ListenerManager : IListenerManager
    {
        /// <summary>
        /// Static so that all ListenerManager instances share one set of listeners; every read and
        /// write happens while holding a lock on this dictionary.
        /// </summary>
        private static readonly Dictionary<string, IQueueConsumerListener> Listeners = new Dictionary<string, IQueueConsumerListener>();
        private readonly IQueueConfigurationLoader _queueConfigurationLoader;

        public ListenerManager(IQueueConfigurationLoader queueConfigurationLoader)
        {
            _queueConfigurationLoader = queueConfigurationLoader;
        }

        // The listeners are the process's, so their responses are too, whichever manager is asked.
        private static event EventHandler<MessageHandledEventArgs> Handled;

        public event EventHandler<MessageHandledEventArgs> MessageHandled
        {
            add => Handled += value;
            remove => Handled -= value;
        }

        public bool IsDrained => BrokerServer.Instance.IsDrained;

        public void StartListeners() => Start(_queueConfigurationLoader.Load().Queues);

        public void StartListeners(string channel) => Start(_queueConfigurationLoader.Load().GetQueues(channel));

        /// <summary>
        /// The keys are copied while the lock is held, so the table can change freely once the
        /// listeners are being stopped.
        /// </summary>
        public void StopListeners()
        {
            List<string> queues;
            lock (Listeners)
                queues = Listeners.Keys.ToList();
            Stop(queues);
        }

        /// <summary>
        /// A queue name found for the channel that has no listener is absent from the table, so
        /// Stop skips it.
        /// </summary>
        public void StopListeners(string channel) => Stop(_queueConfigurationLoader.Load().GetQueues(channel).Select(o => o.Queue));

        private void Start(IEnumerable<ConsumerQueueConfiguration> queues)
        {
            lock (Listeners)
            {
                // Where is evaluated lazily inside the loop, so a name that repeats within one
                // call is filtered out after its first entry is added. For example, two
                // configurations named "q" start one listener.
                foreach (var queue in queues.Where(o => !Listeners.ContainsKey(o.Queue)))
                {
                    var listener = IocManager.Instance.Resolve<IQueueConsumerListener>();
                    // Raises the static event with this manager as sender, so handlers added later
                    // still receive events from listeners started earlier.
                    listener.MessageHandled += (sender, args) => Handled?.Invoke(this, args);
                    // The listener is started before it is recorded; if Start throws, the queue
                    // gets no entry and a later start tries again.
                    listener.Start(queue);
                    Listeners[queue.Queue] = listener;
                }
            }
        }

        private static void Stop(IEnumerable<string> queues)
        {
            var stopping = new List<IQueueConsumerListener>();
            lock (Listeners)
            {
                foreach (var queue in queues.ToList())
                {
                    // Each name is removed at most once, so a name given twice stops its listener
                    // only once.
                    if (Listeners.Remove(queue, out var listener))
                        stopping.Add(listener);
                }
            }

            // Outside the lock: a listener finishing its message may start or stop listeners itself.
            foreach (var listener in stopping)
                listener.Stop();
        }
    }
}
