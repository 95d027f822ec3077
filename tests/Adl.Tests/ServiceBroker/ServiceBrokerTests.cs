/*
 * Tests that a message published to a channel through ServiceBrokerCache reaches the consumer
 * configured for that channel, is redelivered after a failure, and is given up after repeated
 * failures. The static constructor fills IocManager.Instance with the broker implementations and
 * three named test consumers, then adds one queue entry per consumer to the loaded configuration.
 * Each test calls PublishAndListen, which starts listeners, publishes, collects MessageHandled
 * events and stops the listeners. The consumers record what they receive in static members, which
 * the tests read after the helper returns.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using BL.ServiceBroker;
using BL.ServiceBroker.Configuration;
using BL.ServiceBroker.Consumer;
using BL.ServiceBroker.Publisher;
using BL.ServiceBroker.ServerMessage;
using BL.ServiceBroker.ServerMessage.Payload;
using Broker;
using ServiceBroker.Infrastructure.Cache;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Enums;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Managment;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using ServiceBroker.Infrastructure.Interfaces.Publisher;
using WeR.Infrastructure.Infrastructure.Ioc;
using Xunit;

namespace Adl.Tests.ServiceBroker
{
    /// <summary>
    /// Publishing through ServiceBrokerCache and listening through IListenerManager, over the global container and
    /// the in-process broker. Each test has its own channel, queue and consumer.
    /// </summary>
    [Collection("IocManager.Instance")]
    public class ServiceBrokerTests
    {
        /// <summary>A payload of a type that the program doesn't hold.</summary>
        public class TextPayload : IServerMessagePayload
        {
            /// <summary>
            /// Initialised here, so a new payload already carries a header without the test having
            /// to set one.
            /// </summary>
            public ServerMessageHeader Header { get; set; } = new ServerMessageHeader();
            public string Text { get; set; }
        }

        public class RecordingConsumer : IServiceBrokerMessageConsumer
        {
            public static readonly ConcurrentQueue<string> Texts = new ConcurrentQueue<string>();

            public MessageConsumerResponse HandleMessage(IServerMessagePayload message)
            {
                // The cast throws for any other payload type, so the foreign TextPayload of the
                // first test must never reach this consumer.
                Texts.Enqueue(((KafkaMessageServerMessagePayload)message).Message);
                return MessageConsumerResponse.CreateOk();
            }

            public void Dispose()
            {
            }
        }

        /// <summary>Fails the first delivery of each message, takes the next.</summary>
        public class FailingOnceConsumer : IServiceBrokerMessageConsumer
        {
            /// <summary>
            /// Keeps the time and retry count of every delivery, so a test can check both the count
            /// and the gap between deliveries.
            /// </summary>
            public static readonly ConcurrentQueue<(DateTime Time, int RetryCount)> Deliveries = new ConcurrentQueue<(DateTime, int)>();

            public MessageConsumerResponse HandleMessage(IServerMessagePayload message)
            {
                Deliveries.Enqueue((DateTime.UtcNow, message.Header.RetryCount));
                // A retry count of 0 marks the first delivery, so it answers Nack; the redelivery
                // test expects this to surface as a Failed response.
                return message.Header.RetryCount == 0 ? MessageConsumerResponse.Nack() : MessageConsumerResponse.CreateOk();
            }

            public void Dispose()
            {
            }
        }

        public class AlwaysFailingConsumer : IServiceBrokerMessageConsumer
        {
            public static int Deliveries;

            public MessageConsumerResponse HandleMessage(IServerMessagePayload message)
            {
                System.Threading.Interlocked.Increment(ref Deliveries);
                // Every delivery throws, and the give-up test expects each one to surface as an
                // InternalError response.
                throw new InvalidOperationException("consumer down");
            }

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// Runs once, before the type is first used, so every test shares these registrations and
        /// the configuration changes.
        /// </summary>
        static ServiceBrokerTests()
        {
            var ioc = IocManager.Instance;
            ioc.RegisterType<IPaganiniPublisher, PaganiniPublisher>();
            ioc.RegisterType<IPaganiniConsumer, PaganiniConsumer>();
            ioc.RegisterType<IPaganiniPublisherProxyManaged, PaganiniPublisherProxy>();
            ioc.RegisterType<IQueuePublisher, QueuePublisher>();
            ioc.RegisterType<IQueueConsumerListener, ConsumerListener>();
            ioc.RegisterType<IBlServiceBrokerMessageConsumerWrapperManager, BlServiceBrokerMessageConsumerWrapperManager>();
            // The two wrapper implementations share one interface and are told apart by their
            // class names.
            ioc.RegisterType<IBlServiceBrokerMessageConsumerWrapper, SingleConsumerBlServiceBrokerWrapper>(typeof(SingleConsumerBlServiceBrokerWrapper).Name);
            ioc.RegisterType<IBlServiceBrokerMessageConsumerWrapper, MultiConsumerBlServiceBrokerWrapper>(typeof(MultiConsumerBlServiceBrokerWrapper).Name);
            ioc.RegisterType<IListenerManager, ListenerManager>();
            ioc.RegisterType<IPublisherManager, PublisherManager>();
            ioc.RegisterType<IQueueConfigurationLoader, QueueConfigurationLoader>();
            ioc.RegisterType<IServerMessageBuilder, ServerMessageBuilder>();

            // These registration names must equal the consumer names added to the configuration
            // below.
            ioc.RegisterType<IServiceBrokerMessageConsumer, RecordingConsumer>("BrokerTestRecording");
            ioc.RegisterType<IServiceBrokerMessageConsumer, FailingOnceConsumer>("BrokerTestFailingOnce");
            ioc.RegisterType<IServiceBrokerMessageConsumer, AlwaysFailingConsumer>("BrokerTestAlwaysFailing");

            var configuration = ioc.Resolve<IQueueConfigurationLoader>().Load();
            // For "Recording" this adds Queue "BrokerTestRecording", Consumers
            // ["BrokerTestRecording"] and Channels ["BrokerTestChannelRecording"];
            // PublishAndListen builds the same channel name from its name argument.
            configuration.Queues = configuration.Queues.Concat(new[] { "Recording", "FailingOnce", "AlwaysFailing" }.Select(o =>
                new ConsumerQueueConfiguration
                {
                    Queue = "BrokerTest" + o,
                    Consumers = new List<string> { "BrokerTest" + o },
                    Channels = new List<string> { "BrokerTestChannel" + o }
                })).ToList();
        }

        /// <summary>
        /// Publishes <paramref name="text"/> (a Kafka message payload; after <paramref name="first"/>, if given) to the channel, listens
        /// on its queue until <paramref name="responses"/> responses came (or 5 s), stops, and returns them.
        /// </summary>
        private static List<MessageHandledEventArgs> PublishAndListen(string name, string text, int delayTime, int responses, IServerMessagePayload first = null)
        {
            // Lets the test thread block until listener events arrive instead of polling.
            var handled = new BlockingCollection<MessageHandledEventArgs>();
            var listenerManager = IocManager.Instance.Resolve<IListenerManager>();
            // The handler is subscribed before the listeners start, so an event raised at once is
            // not missed.
            listenerManager.MessageHandled += (sender, args) => handled.Add(args);
            listenerManager.StartListeners("BrokerTestChannel" + name);
            try
            {
                // The optional first payload is published before the Kafka payload; a null first
                // is skipped by the check below.
                foreach (var payload in new[] { first, new KafkaMessageServerMessagePayload { Message = text, Header = new ServerMessageHeader { DelayTime = delayTime } } })
                {
                    if (payload == null)
                        continue;
                    var message = IocManager.Instance.Resolve<IServerMessageBuilder>().Build(payload);
                    // Result blocks on the publish, and Assert.Single requires exactly one
                    // response, which must be a success.
                    var published = ServiceBrokerCache.Instance.GetPublisherProxy("BrokerTestChannel" + name).Publish(message).Result;
                    Assert.True(Assert.Single(published).IsSuccessResponse());
                }

                var result = new List<MessageHandledEventArgs>();
                // The 5 s limit applies to each wait, not to the whole loop: with responses 2,
                // collecting can take up to 10 s before it stops short.
                while (result.Count < responses && handled.TryTake(out var args, TimeSpan.FromSeconds(5)))
                    result.Add(args);
                return result;
            }
            finally
            {
                // Stopping in finally also runs after a failed assertion, so listeners on this
                // channel do not keep running.
                listenerManager.StopListeners("BrokerTestChannel" + name);
            }
        }

        [Fact]
        public void A_message_published_to_a_channel_reaches_its_configured_consumer_and_is_acknowledged()
        {
            // a message naming a type that the program doesn't hold is not rebuilt, and dropped
            var handled = PublishAndListen("Recording", "hello", 0, 1, new TextPayload { Text = "foreign" });

            // The helper stops after one response, so this shows that a response came for the
            // Kafka message.
            var args = Assert.Single(handled);
            Assert.Equal("BrokerTestRecording", args.ConsumerName);
            Assert.Equal(MessageConsumerResponseTypes.Ok, args.Response.ResponseType);
            // Only "hello" was recorded, so the foreign payload never reached this consumer.
            Assert.Equal(new[] { "hello" }, RecordingConsumer.Texts);
            // Receive returning null within 200 ms shows that nothing is left on the queue.
            Assert.Null(BrokerServer.Instance.Receive("BrokerTestRecording", TimeSpan.FromMilliseconds(200)));
        }

        [Fact]
        public void A_failed_message_is_redelivered_after_its_delay_with_its_retry_count_raised()
        {
            // A 300 ms delay and two expected responses: the failed first delivery and the
            // successful redelivery.
            var handled = PublishAndListen("FailingOnce", "retry me", 300, 2);

            Assert.Equal(new[] { MessageConsumerResponseTypes.Failed, MessageConsumerResponseTypes.Ok }, handled.Select(o => o.Response.ResponseType));
            var deliveries = FailingOnceConsumer.Deliveries.ToArray();
            Assert.Equal(new[] { 0, 1 }, deliveries.Select(o => o.RetryCount));
            // Requires at least 250 ms between the two deliveries, a bound below the 300 ms delay
            // given.
            Assert.True(deliveries[1].Time - deliveries[0].Time >= TimeSpan.FromMilliseconds(250));
            Assert.Null(BrokerServer.Instance.Receive("BrokerTestFailingOnce", TimeSpan.FromMilliseconds(200)));
        }

        [Fact]
        public void A_message_whose_consumer_keeps_failing_is_given_up_after_the_last_retry()
        {
            // One first delivery plus MaxRetriesCount retries; if MaxRetriesCount were 3, four
            // responses would be expected.
            var handled = PublishAndListen("AlwaysFailing", "lost", 0, ConsumerListener.MaxRetriesCount + 1);

            Assert.Equal(ConsumerListener.MaxRetriesCount + 1, handled.Count);
            Assert.All(handled, o => Assert.Equal(MessageConsumerResponseTypes.InternalError, o.Response.ResponseType));
            // After the last retry fails, nothing is put back on the queue.
            Assert.Null(BrokerServer.Instance.Receive("BrokerTestAlwaysFailing", TimeSpan.FromMilliseconds(200)));
        }
    }
}
