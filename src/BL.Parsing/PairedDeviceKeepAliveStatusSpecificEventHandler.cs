/*
 * Handles paired-device keep-alive status events by tracking, per device and event code, the
 * highest keep-alive sequence seen. A first keep-alive only stores a row. A strictly newer one
 * updates the row, and if that row had an alert sent, it also publishes a communication-OK server
 * event. ShouldRun must accept the event type before HandleServerMessage runs, because the handler
 * casts the event without checking. The only shared state is the device notification store reached
 * through the data manager.
 */
using PostSharp.Patterns.Diagnostics;
using ServiceBroker.Infrastructure.Cache;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.Panel;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Parsing;
using WeR.Infrastructure.Interfaces.ServerEvent;
using WeR.Infrastructure.Transformations;
using WeR.Infrastructure.Utils;


namespace BL.Parsing
{
    /// <summary>
    /// PairedDeviceKeepAliveStatusSpecificEventHandler
    /// </summary>
    public class PairedDeviceKeepAliveStatusSpecificEventHandler : IServerEventHandleExtension
    {
        #region private fields

        /// <summary>
        /// Reads and writes the per-device notification rows, keyed by device id and event code,
        /// that this handler compares sequences against.
        /// </summary>
        private readonly IDevicesDataManagerAdl _devicesDataManagerAdl;
        private readonly IServerEventFactory _serverEventFactory;
        private readonly IServerMessagePayloadFactory _serverMessagePayloadFactory;
        private readonly IServerMessageBuilder _serverMessageBuilder;
        private readonly IServiceBrokerCache _serviceBrokerCache;
        #endregion

        #region ctor
        /// <summary>
        /// PairedDeviceKeepAliveStatusSpecificEventHandler ctor
        /// </summary>
        /// <param name="devicesDataManagerAdl"></param>
        /// <param name="serverEventFactory"></param>
        /// <param name="serverMessagePayloadFactory"></param>
        /// <param name="serverMessageBuilder"></param>
        /// <param name="serviceBrokerCache"></param>
        public PairedDeviceKeepAliveStatusSpecificEventHandler(IDevicesDataManagerAdl devicesDataManagerAdl,
            IServerEventFactory serverEventFactory,
            IServerMessagePayloadFactory serverMessagePayloadFactory,
            IServerMessageBuilder serverMessageBuilder,
            IServiceBrokerCache serviceBrokerCache
            )
        {
            _devicesDataManagerAdl = devicesDataManagerAdl;
            _serverEventFactory = serverEventFactory;
            _serverMessagePayloadFactory = serverMessagePayloadFactory;
            _serverMessageBuilder = serverMessageBuilder;
            _serviceBrokerCache = serviceBrokerCache;
        }
        #endregion

        /// <summary>
        /// ShouldRun
        /// </summary>
        /// <param name="eventType"></param>
        /// <returns></returns>
        public bool ShouldRun(ServerEventTypesEnum eventType)
        {
            // HandleServerMessage's unchecked cast depends on this filter; passing it any other
            // event type would throw InvalidCastException.
            return eventType == ServerEventTypesEnum.PairedDeviceKeepAliveStatus;
        }

        /// <summary>
        /// Handle the PairedDeviceKeepAliveReceived
        /// </summary>
        /// <param name="serverEvent"></param>
        /// <param name="serializedEvent"></param>
        public bool HandleServerMessage(IServerEvent serverEvent, string serializedEvent)
        {

            // Throws InvalidCastException if the event does not implement the keep-alive
            // interface.
            var pairedDeviceKeepAliveReceivedEvent = (IPairedDeviceKeepAliveServerEvent)serverEvent;

            // The event code read here is the second half of the lookup and storage key, alongside
            // DeviceId.
            var ehcpEvent = pairedDeviceKeepAliveReceivedEvent.GetAlertMessage().SpecificEvent.ehcpEvent;

            // A null result means no row has been stored yet for this device and event code.
            var deviceNotifiedStateEventData = _devicesDataManagerAdl.GetLastPanelDeviceNotifiedRow(pairedDeviceKeepAliveReceivedEvent.DeviceId, (int)ehcpEvent);

            // First keep-alive for this key: store its sequence and time, but publish nothing,
            // since no earlier state exists to recover from.
            if (deviceNotifiedStateEventData == null)
            {
                    _devicesDataManagerAdl.SetPanelDeviceNotificationSent(
                        pairedDeviceKeepAliveReceivedEvent.DeviceId, 
                        ehcpEvent, 
                        pairedDeviceKeepAliveReceivedEvent.SequenceCalculated, 
                        string.Empty, 
                        string.Empty,
                        pairedDeviceKeepAliveReceivedEvent.LastKeepAliveUtc);

            }
            else if ( deviceNotifiedStateEventData.Sequence < pairedDeviceKeepAliveReceivedEvent.SequenceCalculated)
            {
                // Only a strictly greater sequence updates the row. With stored 5, an incoming 5
                // or 4 falls through unchanged, while 6 is recorded.
                _devicesDataManagerAdl.SetPanelDeviceNotificationSent(
                    pairedDeviceKeepAliveReceivedEvent.DeviceId,
                    ehcpEvent,
                    pairedDeviceKeepAliveReceivedEvent.SequenceCalculated,
                    string.Empty,
                    string.Empty,
                    pairedDeviceKeepAliveReceivedEvent.LastKeepAliveUtc);
                

                // AlertSentUtc comes from the row read before the update, so it shows whether an
                // alert was outstanding before this keep-alive arrived.
                if (deviceNotifiedStateEventData.AlertSentUtc != null)
                {

                    _devicesDataManagerAdl.SetPanelDeviceNotificationSent(
                        pairedDeviceKeepAliveReceivedEvent.DeviceId,
                        ehcpEvent,
                        pairedDeviceKeepAliveReceivedEvent.SequenceCalculated,
                        string.Empty,
                        string.Empty,
                        pairedDeviceKeepAliveReceivedEvent.LastKeepAliveUtc);

                    // The factory builds the new event from the keep-alive event, and the cast
                    // assumes it returns the communication-OK type.
                    var pairedDeviceCommunicationOKEvent = (IPairedDeviceCommunicationOkServerEvent) _serverEventFactory.CreateServerEvent(ServerEventTypesEnum.PairedDeviceCommunicationOk, pairedDeviceKeepAliveReceivedEvent);
                    // Marks the server, not the device, as the origin of the generated event.
                    pairedDeviceCommunicationOKEvent.SenderId = "Server";
                    pairedDeviceCommunicationOKEvent.SenderType = "Server";
                    // LocalTime is copied straight from UtcTime, so no time-zone offset is
                    // applied.
                    pairedDeviceCommunicationOKEvent.LocalTime = pairedDeviceCommunicationOKEvent.UtcTime;
                    
                    // The payload carries the event, and the builder then turns it into the
                    // message that gets published.
                    var deviceCommunicationOkPayload = _serverMessagePayloadFactory.Build<IServerEventServerMessagePayload>();
                    deviceCommunicationOkPayload.ServerEvent = pairedDeviceCommunicationOKEvent;

                    var deviceCommunicationOkServerMessage = _serverMessageBuilder.Build(deviceCommunicationOkPayload);

                    // The proxy is fetched from the cache by channel name, and the using block
                    // disposes it after the publish.
                    var proxy = _serviceBrokerCache.GetPublisherProxy("ParserActivities");
                    using (proxy)
                    {
                        // Blocking on Result waits for the publish to finish and discards the
                        // value. A failed publish surfaces here as an AggregateException.
                        _ = proxy.Publish(deviceCommunicationOkServerMessage).Result;
                    }
                }
            }

            // Returns true on every path that does not throw, including when a stale sequence
            // changed nothing.
            return true;
        }
    }
}
