/*
 * Receives broker payloads and dispatches each one by interface type to a service resolved from
 * IocManager at that moment, answering Ok when the handler returns and PayloadNotSupported for
 * unknown types. Panel event payloads take a longer path through the private overload: parse, look
 * up the panel id by account, fill in the panel and time fields, run every parsed-message
 * extension in turn, then wrap the alert in an alert-rt-proc payload and publish it on the
 * ParserToAlertHandler channel, waiting for the publish to finish. The logger is the only state
 * kept between messages.
 */
using System;
using System.Text;
using ServiceBroker.Infrastructure.Cache;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Enums;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Extensions;
using WeR.Infrastructure.Interfaces.KafkaEvents;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.PanelInformation;
using WeR.Infrastructure.Interfaces.Parsing;
using WeR.Infrastructure.Interfaces.ServerEvent;
using WeR.Infrastructure.Interfaces.TimeZone;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.PanelDetections.ParsingMessageConsumer
{
    /// <summary>
    /// The parser's consumer: hands each payload published to the "ParserActivities" channel to its handler: server
    /// events to the server-event handler, panel events to the event-message parsers (then the parsed-message
    /// extensions, then the alert handler), panel-information files, USM messages, Kafka and PERS events, and activities.
    /// </summary>
    public class ParserMessageConsumer : IServiceBrokerMessageConsumer
    {
        public const string RegistrationName = "ParserMessageConsumer";

        private readonly Logger _logger = new Logger(typeof(ParserMessageConsumer), WeRLogicalUnit.Parsing);

        /// <summary>
        /// The first matching case wins, so a payload that implements two of these interfaces goes
        /// only to the earlier case.
        /// </summary>
        public MessageConsumerResponse HandleMessage(IServerMessagePayload message)
        {
            switch (message)
            {
                case IServerEventServerMessagePayload serverEvent:
                    IocManager.Instance.Resolve<IServerEventHandler>().HandleNewEvent(serverEvent.ServerEvent, serverEvent.SerialzedServerEvent);
                    break;
                case IAlertByteServerMessagePayload panelEvent:
                    // The static type of panelEvent selects the private overload rather than
                    // recursing here, and its response is returned as is, so a parse or lookup
                    // failure does not become Ok.
                    return HandleMessage(panelEvent);
                case IPanelInformationRecordsByteServerMessagePayload file:
                    IocManager.Instance.Resolve<IPanelInformationRecordsHandler>().HandleMessage(new PanelInformationRecordsRawDataByte { Data = file.Data });
                    break;
                case IUsmProtocolByteServerMessagePayload usm:
                    // The USM parser takes text, so the raw bytes are decoded as UTF-8 first.
                    IocManager.Instance.Resolve<IEventMessageParserUsm>().HandleUsm(Encoding.UTF8.GetString(usm.Data));
                    break;
                case IKafkaMessageServerMessagePayload kafka:
                    // Kafka and PERS payloads share one handler and differ only in the
                    // payload-type argument.
                    IocManager.Instance.Resolve<IExternalSystemEventHandler>().HandleNewEvent(kafka.Message, ExternalSystemPayloadTypesEnum.Kafka);
                    break;
                case IPersMessageServerMessagePayload pers:
                    IocManager.Instance.Resolve<IExternalSystemEventHandler>().HandleNewEvent(pers.Message, ExternalSystemPayloadTypesEnum.Pers);
                    break;
                case IActivitiesServerMessagePayload activities:
                    // Resolves the panel's time zone first and passes only the PanelTime it gives,
                    // not a UTC time.
                    IocManager.Instance.Resolve<IPanelsDataManagerAdl>().SaveActivities(activities.PanelId, activities.Activities,
                        IocManager.Instance.Resolve<ITimeZoneEventHandler>().HandleEventTimeZone(activities.PanelId).PanelTime);
                    break;
                default:
                    return new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.PayloadNotSupported };
            }

            return MessageConsumerResponse.CreateOk();
        }

        /// <summary>
        /// Parses the panel's event into its alert message, completes it with the panel and its times, runs the
        /// parsed-message extensions on it and publishes it to the alert handler.
        /// </summary>
        private MessageConsumerResponse HandleMessage(IAlertByteServerMessagePayload message)
        {
            // Both lookups run before the check, so the panel lookup happens even when no parser
            // matched.
            var alert = IocManager.Instance.Resolve<IEventMessageParserFactory>().Parse(message.Event);
            var panelId = IocManager.Instance.Resolve<IPanelsDataManagerAdl>().GetPanelIdByAccountIdentifier(message.Account);
            if (alert == null || panelId == null)
            {
                // When both lookups fail, only the parser failure is named in the log.
                _logger.Warn(nameof(HandleMessage), alert == null ? "no parser for the event" : "no panel of the account", message.Event?.EventTypeCode, message.Account);
                return new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.PayloadNotSupported };
            }

            var time = IocManager.Instance.Resolve<ITimeZoneEventHandler>().HandleEventTimeZoneWithDate(panelId.Value, message.PanelUtcTime);
            alert.PanelId = panelId.Value;
            alert.panelAccount = message.Account;
            alert.OriginalMessage = message.OriginalMessage;
            alert.EventType = EVENT_TYPE.ALERTS_EVENT;
            // A new Guid is made for each message, so a redelivered payload gets a different raw
            // id.
            alert.AlertRawId = Guid.NewGuid();
            alert.AlertAttributes = IocManager.Instance.Resolve<IAlertAttributeCollection>();
            alert.PanelTime = time.PanelTime;
            alert.PanelUtcTime = time.PanelUtcTime;
            alert.ServerTime = time.ServerTime;
            alert.ServerUtcTime = time.ServerUtcTime;
            // For example, a PanelTime of 10:30 and a PanelUtcTime of 08:30 give 120; panels west
            // of UTC give negative offsets, and the cast truncates any fractional minute toward
            // zero.
            alert.OffsetFromUtc = (int)(time.PanelTime - time.PanelUtcTime).TotalMinutes;

            // Extensions run in resolve order and each sees the changes of the earlier ones; an
            // exception stops the remaining extensions and the publish.
            foreach (var extension in IocManager.Instance.ResolveAll<IParsedMessageHandlerExtension>())
                extension.HandleParsedMessage(alert);

            var payload = IocManager.Instance.Resolve<IServerMessagePayloadFactory>().Build<IAlertRtProcServerMessagePayload>();
            payload.HealthCareEventsMessage = alert;
            payload.iCpId = alert.PanelId;
            payload.iDevId = alert.SpecificEvent.deviceNumber;
            payload.dTime = alert.PanelTime;
            payload.dLogTime = alert.PanelUtcTime;
            // Carries the raw event type code from the incoming event, not the parsed alert's
            // code.
            payload.iType = message.Event.EventTypeCode;
            payload.iState = 1;
            payload.originalMsg = message.OriginalMessage;
            // The using declaration disposes the proxy at the end of the method, after the
            // blocking Wait, so the publish finishes before the proxy is released.
            using var publisher = ServiceBrokerCache.Instance.GetPublisherProxy("ParserToAlertHandler");
            // Wait blocks the consumer thread until publishing completes, and a failed publish
            // surfaces here as an AggregateException.
            publisher.Publish(IocManager.Instance.Resolve<IServerMessageBuilder>().Build(payload)).Wait();
            return MessageConsumerResponse.CreateOk();
        }

        /// <summary>
        /// Nothing to release, because services are resolved per message and the publisher is
        /// disposed inside HandleMessage.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
