/*
 * Resolves a channel to its bound queues through the loaded queue configuration and publishes the
 * message to each of them through IQueuePublisher. The responses only report that the message was
 * queued, one Ok per queue; the consumers' own answers arrive later through the listeners. A
 * channel with no queue gives a single NotHandled response and a warning. The returned task has
 * already completed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Enums;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Managment;
using ServiceBroker.Infrastructure.Interfaces.Publisher;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.ServiceBroker
{
    /// <summary>
    /// Puts a message published to a channel on the queue of every consumer the queue configuration binds to the
    /// channel; one Ok response per queue, or NotHandled when no queue is bound to the channel.
    /// </summary>
    public class PublisherManager : IPublisherManager
    {
        private static readonly Logger _logger = new Logger(typeof(PublisherManager), WeRLogicalUnit.BL);
        private readonly IQueueConfigurationLoader _queueConfigurationLoader;
        private readonly IQueuePublisher _queuePublisher;

        public PublisherManager(IQueueConfigurationLoader queueConfigurationLoader, IQueuePublisher queuePublisher)
        {
            _queueConfigurationLoader = queueConfigurationLoader;
            _queuePublisher = queuePublisher;
        }

        public Task<IEnumerable<MessageConsumerResponse>> Publish(string channel, IServerMessage serverMessage)
        {
            // ToList fixes the queue set once, so the Any check, the publishing loop and the
            // response count all see the same queues. For example, two bound queues give two
            // publishes and two Ok responses.
            var queues = _queueConfigurationLoader.Load().GetQueues(channel).ToList();
            if (!queues.Any())
            {
                _logger.Warn(nameof(Publish), $"No queue is bound to channel {channel}; message not published");
                return Task.FromResult<IEnumerable<MessageConsumerResponse>>(new[]
                {
                    new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.NotHandled }
                });
            }

            // The same message object goes to every queue. If one publish throws, the loop stops,
            // and the earlier queues keep their copies.
            foreach (var queue in queues)
                _queuePublisher.Publish(queue.Queue, serverMessage);

            return Task.FromResult<IEnumerable<MessageConsumerResponse>>(queues.Select(o => MessageConsumerResponse.CreateOk()).ToList());
        }
    }
}
