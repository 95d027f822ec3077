/*
 * Splits an application status event into one keep-alive event per paired device and publishes
 * each as a separate server message. ShouldRun matches application status events.
 * HandleServerMessage walks the event's device list, builds a keep-alive event from the incoming
 * one, wraps it in a payload and message, and publishes it on the "ParserActivities" publisher.
 * The returned value is true whether or not anything was published.
 */
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Interfaces.Parsing;
using WeR.Infrastructure.Interfaces.ServerEvent;
using IServerEvent = WeR.Infrastructure.Interfaces.ServerEvent.IServerEvent;

namespace BL.Parsing
{
    public class PairedDeviceKeepAliveStatusHandler : IServerEventHandleExtension
    {
        private readonly IServerMessageBuilder _serverMessageBuilder;
        private readonly IServerMessagePayloadFactory _serverMessagePayloadFactory;
        private readonly IServerEventHandler _serverEventHandler;
        private readonly IServerEventFactory _serverEventFactory;
        public PairedDeviceKeepAliveStatusHandler(IServerMessageBuilder serverMessageBuilder,
            IServerMessagePayloadFactory serverMessagePayloadFactory, IServerEventHandler serverEventHandler,
            IServerEventFactory serverEventFactory)
        {
            _serverMessageBuilder = serverMessageBuilder;
            _serverMessagePayloadFactory = serverMessagePayloadFactory;
            _serverEventHandler = serverEventHandler;
            _serverEventFactory = serverEventFactory;
        }

        public bool ShouldRun(ServerEventTypesEnum eventType)
        {
            return eventType == ServerEventTypesEnum.ApplicationStatus;
        }

        public bool HandleServerMessage(IServerEvent serverEvent, string serializedEvent)
        {
            var devices = ((IMobileApplicationStatusServerEvent) serverEvent).DevicesStatus;
            // A null or empty device list publishes nothing.
            if (devices != null && devices.Count > 0)
            {
                foreach (var device in ((IMobileApplicationStatusServerEvent) serverEvent).DevicesStatus)
                {
                    // Devices whose keep-alive time is the default DateTime value are skipped, so
                    // no event is sent without a real timestamp.
                    if (device.LastKeepAliveUtc != default)
                    {
                        var serverEventServerMessagePayload = _serverMessagePayloadFactory.Build<IServerEventServerMessagePayload>();
                        serverEventServerMessagePayload.ServerEvent = CreateMobileApplicationStatusEvent(serverEvent, device);
                        var serverMessage = _serverMessageBuilder.Build(serverEventServerMessagePayload);

                        // A new publisher proxy is fetched for every device and disposed in the
                        // finally block, even when publishing throws.
                        var publisher = global::ServiceBroker.Infrastructure.Cache.ServiceBrokerCache.Instance.GetPublisherProxy("ParserActivities");
                        try
                        {
                            // Reading Result blocks until the publish finishes. A failure
                            // propagates out of the loop as an exception, so devices later in the
                            // list are not published.
                            _ = publisher.Publish(serverMessage).Result;
                        }
                        finally
                        {
                            publisher?.Dispose();
                        }
                    }
                }
            }

            return true;
        }

        private IServerEvent CreateMobileApplicationStatusEvent(IServerEvent serverEvent, IDevicePairedStatus device)
        {
            // The factory derives the new event from the incoming one. The cast requires that the
            // returned object implements IPairedDeviceKeepAliveServerEvent; only the keep-alive
            // time and device id are then set per device.
            var pairedDeviceKeepAliveServerEvent = (IPairedDeviceKeepAliveServerEvent) _serverEventFactory.CreateServerEvent(ServerEventTypesEnum.PairedDeviceKeepAliveStatus, serverEvent);
            pairedDeviceKeepAliveServerEvent.LastKeepAliveUtc = device.LastKeepAliveUtc;
            pairedDeviceKeepAliveServerEvent.DeviceId = device.DeviceId;

            return pairedDeviceKeepAliveServerEvent;
        }
    }
}
