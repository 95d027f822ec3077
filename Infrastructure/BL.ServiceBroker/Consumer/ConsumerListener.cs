using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BL.ServiceBroker.ServerMessage;
using Broker;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Enums;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.ServiceBroker.Consumer
{
    /// <summary>
    /// Takes the messages of one queue, one at a time, and hands each to the queue's consumers. A message is
    /// acknowledged when every consumer answers Ok or ConsumeSucceeded; otherwise it is redelivered after its
    /// header's DelayTime (ms) with RetryCount one higher, and given up (logged) after MaxRetriesCount retries,
    /// or at once when a consumer answers PayloadNotSupported.
    /// </summary>
    public class ConsumerListener : IQueueConsumerListener
    {
        public const int MaxRetriesCount = 3;

        private static readonly Logger _logger = new Logger(typeof(ConsumerListener), WeRLogicalUnit.BL);
        private static readonly TimeSpan ReceiveTimeout = TimeSpan.FromMilliseconds(100);

        // Redeliveries so far of each message sent back to its queue; the broker redelivers the same delivery.
        private static readonly ConcurrentDictionary<BrokerDelivery, int> Redeliveries = new ConcurrentDictionary<BrokerDelivery, int>();

        private readonly IBlServiceBrokerMessageConsumerWrapperManager _wrapperManager;
        private ConsumerQueueConfiguration _queue;
        private Task _listening;
        private volatile bool _stopping;
        private int _listeningThreadId;

        public ConsumerListener(IBlServiceBrokerMessageConsumerWrapperManager wrapperManager)
        {
            _wrapperManager = wrapperManager;
        }

        public event EventHandler<MessageHandledEventArgs> MessageHandled;

        public void Start(ConsumerQueueConfiguration queue)
        {
            _queue = queue;
            _listening = Task.Factory.StartNew(Listen, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Stops taking messages and waits for the message being handled, unless called while handling it
        /// (a consumer stopping its own queue's listener).
        /// </summary>
        public void Stop()
        {
            _stopping = true;
            if (Environment.CurrentManagedThreadId != _listeningThreadId)
                _listening?.Wait();
        }

        private void Listen()
        {
            _listeningThreadId = Environment.CurrentManagedThreadId;
            while (!_stopping)
            {
                var delivery = BrokerServer.Instance.Receive(_queue.Queue, ReceiveTimeout);
                if (delivery == null)
                    continue;
                try
                {
                    Handle(delivery);
                }
                catch (Exception ex)
                {
                    // a message that can't be handled at all (no header, a failing response handler) is dropped
                    _logger.Error(ex, nameof(Listen), $"Message on queue {_queue.Queue} dropped", delivery.Body);
                    BrokerServer.Instance.Ack(delivery);
                }
            }
        }

        private void Handle(BrokerDelivery delivery)
        {
            Redeliveries.TryRemove(delivery, out var redeliveries);
            IServerMessage message;
            try
            {
                message = ServerMessageSerializer.Deserialize(delivery.Body);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, nameof(Handle), $"Unreadable message on queue {_queue.Queue} dropped", delivery.Body);
                BrokerServer.Instance.Ack(delivery);
                return;
            }

            message.Header.RetryCount += redeliveries;
            message.Payload.Header ??= new ServerMessageHeader { MessageType = message.Header.MessageType };
            message.Payload.Header.RetryCount = message.Header.RetryCount;

            IList<KeyValuePair<string, MessageConsumerResponse>> responses;
            try
            {
                responses = _wrapperManager.GetWrapper(_queue).HandleMessage(message.Payload);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, nameof(Handle), _queue.Queue);
                responses = new[] { new KeyValuePair<string, MessageConsumerResponse>(_queue.Queue,
                    new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.InternalError }) };
            }

            foreach (var response in responses)
                MessageHandled?.Invoke(this, new MessageHandledEventArgs(_queue.Queue, response.Key, response.Value));

            if (responses.All(o => o.Value.IsSuccessResponse()))
            {
                BrokerServer.Instance.Ack(delivery);
            }
            else if (responses.Any(o => o.Value.ResponseType == MessageConsumerResponseTypes.PayloadNotSupported))
            {
                // a payload its consumer can't take won't be taken on a redelivery either
                _logger.ErrorWithoutException(nameof(Handle), $"Message on queue {_queue.Queue} not supported, dropped");
                BrokerServer.Instance.Ack(delivery);
            }
            else if (message.Header.RetryCount >= MaxRetriesCount)
            {
                _logger.ErrorWithoutException(nameof(Handle),
                    $"Message on queue {_queue.Queue} given up after {message.Header.RetryCount} retries: {string.Join(", ", responses.Select(o => $"{o.Key} {o.Value}"))}");
                BrokerServer.Instance.Ack(delivery);
            }
            else
            {
                Redeliveries[delivery] = redeliveries + 1;
                BrokerServer.Instance.Nack(delivery, TimeSpan.FromMilliseconds(message.Header.DelayTime));
            }
        }
    }
}
