/*
 * Splits an application status event into one paired device battery status event per paired device
 * and publishes each through "ParserActivities". ShouldRun accepts ApplicationStatus, the same
 * type MobileLocationServicesStatusHandler accepts. HandleServerMessage walks the DevicesStatus
 * list. For each entry, CreatePairedDeviceBatteryStatusEvent builds a factory event carrying that
 * device's battery status and id, which is then wrapped in a payload and message and published.
 */
using System;
using LORRITOR.Zeus.Core.Model.Common;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Interfaces.ServerEvent;
using ServiceBroker.Infrastructure.Cache;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Interfaces.Parsing;
using WeR.Infrastructure.Utils.Logging;

namespace BL.Parsing
{
    public class PairedDeviceBatteryStatusHandler : IServerEventHandleExtension
    {
        private readonly IServerMessageBuilder _serverMessageBuilder;
        private readonly IServerMessagePayloadFactory _serverMessagePayloadFactory;
        private readonly IServerEventFactory _serverEventFactory;

        public PairedDeviceBatteryStatusHandler(IServerMessageBuilder serverMessageBuilder, IServerMessagePayloadFactory serverMessagePayloadFactory, IServerEventFactory serverEventFactory)
        {
            _serverMessageBuilder = serverMessageBuilder;
            _serverMessagePayloadFactory = serverMessagePayloadFactory;
            _serverEventFactory = serverEventFactory;
        }


        #region Implementation of IServerEventHandleExtension
        public bool ShouldRun(ServerEventTypesEnum eventType)
        {
            try
            {
                return eventType == ServerEventTypesEnum.ApplicationStatus;
            }
            catch (Exception exc)
            {
                LogWriter.MtLogError(exc);
            }

            return false;
        }

        /// <summary>
        /// Returns true after every device is published, and also at once when the list is null or
        /// empty. Returns false if the cast or any later step throws. serializedEvent is not read.
        /// </summary>
        public bool HandleServerMessage(IServerEvent serverEvent, string serializedEvent)
        {
            try
            {
                var pairedDevices = ((IMobileApplicationStatusServerEvent) serverEvent).DevicesStatus;

                // With three paired devices the loop builds and publishes three separate messages;
                // with none, nothing is published.
                if (pairedDevices != null && pairedDevices.Count > 0)
                {
                    foreach (var pairedDevice in pairedDevices)
                    {
                        var outboundMessagePayload = _serverMessagePayloadFactory.Build<IServerEventServerMessagePayload>();
                        outboundMessagePayload.ServerEvent = CreatePairedDeviceBatteryStatusEvent(serverEvent, pairedDevice);

                        var outboundMessage = _serverMessageBuilder.Build(outboundMessagePayload);

                        // A proxy is taken and disposed for each device. If a publish throws, the
                        // loop stops, messages already sent for earlier devices stay sent, and the
                        // method returns false.
                        using (var publisherProxy = ServiceBrokerCache.Instance.GetPublisherProxy("ParserActivities"))
                        {
                            // Result waits for each publish to finish before the next device is
                            // handled.
                            var publishedMessage = publisherProxy.Publish(outboundMessage).Result;
                        }
                    }
                }

                return true;
            }
            catch (Exception exc)
            {
                LogWriter.MtLogError(exc);
            }

            return false;
        }
        #endregion

        #region Other Methods

        /// <summary>
        /// The factory builds the event from the original application status event. DeviceId is set
        /// to the paired device's id, not the application's. On error it logs and returns null, and
        /// the caller still publishes a payload with that null event.
        /// </summary>
        private IServerEvent CreatePairedDeviceBatteryStatusEvent(IServerEvent serverEvent, IDevicePairedStatus device)
        {
            try
            {
                var batteryStatusEvent = (IPairedDeviceBatteryStatusServerEvent)_serverEventFactory.CreateServerEvent(ServerEventTypesEnum.PairedDeviceBatteryStatus, serverEvent);
                batteryStatusEvent.BatteryStatus = device.BatteryStatus;
                batteryStatusEvent.DeviceId = device.DeviceId;

                return batteryStatusEvent;
            }
            catch (Exception exc)
            {
                LogWriter.MtLogError(exc);
            }

            return null;
        }

        #endregion
    }
}
