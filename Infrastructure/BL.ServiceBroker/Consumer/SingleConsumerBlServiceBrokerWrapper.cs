/*
 * Runs a payload through one consumer that is resolved by name from the IoC container. Every build
 * extension updates the consumer before it sees the payload, and its response is paired with its
 * name. The instance HandleMessage uses the name stored by Init, and
 * MultiConsumerBlServiceBrokerWrapper shares the static overload. Every exception becomes an
 * InternalError response, so a caller always gets a pair back.
 */
using System;
using System.Collections.Generic;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Enums;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Extentions;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.ServiceBroker.Consumer
{
    /// <summary>
    /// Hands a queue's payload to its one consumer.
    /// </summary>
    public class SingleConsumerBlServiceBrokerWrapper : IBlServiceBrokerMessageConsumerWrapper
    {
        private static readonly Logger _logger = new Logger(typeof(SingleConsumerBlServiceBrokerWrapper), WeRLogicalUnit.BL);
        private string _consumerName;

        /// <summary>
        /// Takes only the first name. An empty list would throw here, but
        /// BlServiceBrokerMessageConsumerWrapperManager picks this wrapper only for queues with
        /// exactly one consumer.
        /// </summary>
        public void Init(IList<string> consumerNames)
        {
            _consumerName = consumerNames[0];
        }

        public IList<KeyValuePair<string, MessageConsumerResponse>> HandleMessage(IServerMessagePayload payload) =>
            new[] { HandleMessage(_consumerName, payload) };

        /// <summary>
        /// Resolves the consumer registered under <paramref name="consumerName"/>, completes it with the build
        /// extensions and hands it the payload; a consumer that can't be had or throws answers InternalError.
        /// </summary>
        internal static KeyValuePair<string, MessageConsumerResponse> HandleMessage(string consumerName, IServerMessagePayload payload)
        {
            MessageConsumerResponse response;
            try
            {
                // The using declaration disposes the consumer when the try block ends, whether it
                // answered or threw. The consumer is resolved again for each message.
                using var consumer = IocManager.Instance.Resolve<IServiceBrokerMessageConsumer>(consumerName);
                // Every registered build extension gets the consumer and its name before any
                // payload reaches it. An extension that throws sends the message down the
                // InternalError path.
                foreach (var extention in IocManager.Instance.ResolveAll<IServiceBrokerMessageConsumerBuildExtention>())
                    extention.Update(consumer, consumerName);

                // A null answer is turned into MessageConsumerResponse.Nack(), so ConsumerListener
                // never gets a null response from here.
                response = consumer.HandleMessage(payload) ?? MessageConsumerResponse.Nack();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, nameof(HandleMessage), consumerName);
                // InternalError is neither Ok nor ConsumeSucceeded, so ConsumerListener redelivers
                // the message until its retries run out.
                response = new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.InternalError };
            }

            return new KeyValuePair<string, MessageConsumerResponse>(consumerName, response);
        }
    }
}
