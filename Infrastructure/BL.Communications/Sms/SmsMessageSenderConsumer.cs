/*
 * Delivers text-message payloads to an SMS gateway client that writes to an outbox file. The
 * raw-payload HandleMessage converts the message with a lazily built converter and passes it to
 * the typed overload, which looks up the outbox path per message, sends, and answers Ok.
 */
using System;
using System.IO;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Enums;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using SmsGateway;
using WeR.Infrastructure.Configuration;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.Communications.Sms
{
    /// <summary>
    /// Sends the text messages published to the "SMS" channel through the SMS gateway (the setting SmsGatewayOutbox
    /// names the gateway stand-in's outbox file).
    /// </summary>
    public class SmsMessageSenderConsumer : IServiceBrokerMessageConsumerBl<ISmsMessagePayload>
    {
        public const string RegistrationName = "SmsMessageSenderConsumer";

        private readonly Logger _logger = new Logger(typeof(SmsMessageSenderConsumer), WeRLogicalUnit.Notifications);
        private ServiceBrokerMessageConverter<ISmsMessagePayload> _messagePayloadConverter;

        /// <summary>
        /// Created on first access, then reused for every later message.
        /// </summary>
        public ServiceBrokerMessageConverter<ISmsMessagePayload> MessagePayloadConverter =>
            _messagePayloadConverter ??= new ServiceBrokerMessageConverter<ISmsMessagePayload>();

        public MessageConsumerResponse HandleMessage(IServerMessagePayload message)
        {
            return HandleMessage(MessagePayloadConverter.GetMessage(message));
        }

        public MessageConsumerResponse HandleMessage(ISmsMessagePayload message)
        {
            try
            {
                // Looked up on each message; falls back to adl-sms-outbox.jsonl in the system temp
                // folder.
                var outbox = Config.GetSettingByKey("SmsGatewayOutbox", Path.Combine(Path.GetTempPath(), "adl-sms-outbox.jsonl"));
                new SmsGatewayClient(outbox).Send(message.PhoneNumber, message.Message);
                return MessageConsumerResponse.CreateOk();
            }
            catch (ArgumentException ex)
            {
                // Only ArgumentException reaches here; it is logged with the phone number and
                // answered as an unsupported payload, while any other exception propagates.
                _logger.Error(ex, nameof(HandleMessage), message.PhoneNumber);
                return new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.PayloadNotSupported };
            }
        }

        public void Dispose()
        {
        }
    }
}
