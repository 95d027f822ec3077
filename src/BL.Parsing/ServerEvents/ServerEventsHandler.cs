/*
 * Stores each incoming server event, then offers it to every registered extension whose ShouldRun
 * accepts the event's type; if none of them reports handling it, an alert payload is built and
 * published on the "ParserToAlertHandler" publisher. Saving comes before dispatch, so an event is
 * stored even when an extension or the publish later fails. Each method logs its exception and
 * rethrows it, so failures still reach the caller.
 */
using System;
using System.Linq;
using WeR.Infrastructure.Interfaces.ServerEvent;
using WeR.Infrastructure.Infrastructure.Ioc;
using ServiceBroker.Infrastructure.Cache;
using ServiceBroker.Infrastructure.Implementation;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using ServiceBroker.Infrastructure.Implementation.ServerMessages;
using ServiceBroker.Infrastructure.Implementation.ServerMessages.Payloads;
using WeR.Infrastructure.Interfaces.Parsing;

namespace BL.Parsing.ServerEvents
{
    public class ServerEventHandler : IServerEventHandler
    {
        private readonly IServerEventsDataAccess _serverEventsDataAccess;
        private readonly IServerMessageBuilder _serverMessageBuilder;
        private readonly IServerMessagePayloadFactory _serverMessagePayloadFactory;

        public ServerEventHandler(IServerEventsDataAccess serverEventsDataAccess, IServerMessageBuilder serverMessageBuilder, IServerMessagePayloadFactory serverMessagePayloadFactory)
        {
            _serverEventsDataAccess = serverEventsDataAccess;
            _serverMessageBuilder = serverMessageBuilder;
            _serverMessagePayloadFactory = serverMessagePayloadFactory;
        }
        public void HandleNewEvent(IServerEvent serverEvent, string serializedEvent)
        {
            try
            {
                _serverEventsDataAccess.SaveServerEvents(serverEvent, serializedEvent);
                // Alert publishing is the fallback, used only when no matching extension returns
                // true, including when no extension matches at all.
                if (!HandleServerEventExtensionsByType(serverEvent, serializedEvent))
                {
                    // Push to alert handler
                    PublishEventToAlertHandler(serverEvent);
                }
            }
            catch (Exception ex)
            {
                Helpers.GeneralHelpers.WriteToLog($"Error in ServerEventHandler.HandleNewEvent, ex:{ex}");
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        private bool HandleServerEventExtensionsByType(IServerEvent serverEvent, string serializedEvent)
        {
            try
            {
                bool handled = false;
                // Extensions are resolved from the container on every call, and the loop does not
                // stop at the first success: if three match and only the second returns true, all
                // three still run and the result is true.
                foreach (var item in IocManager.Instance.ResolveAll<IServerEventHandleExtension>().Where(o => o.ShouldRun(serverEvent.EventType)))
                {
                    if (item.HandleServerMessage(serverEvent, serializedEvent))
                    {
                        handled = true;
                    }
                }
                return handled;

            }
            catch (Exception ex)
            {
                Helpers.GeneralHelpers.WriteToLog($"Error in ServerEventHandler.HandleServerEventExtensionsByType, ex:{ex}");
                throw;
            }
        }

        private void PublishEventToAlertHandler(IServerEvent serverEvent)
        {
            try
            {
                IPaganiniPublisherProxy publisherProxy = ServiceBrokerCache.Instance.GetPublisherProxy("ParserToAlertHandler");
                // The proxy taken from the cache is disposed when this block ends.
                using (publisherProxy)
                {
                    var payload = _serverMessagePayloadFactory.Build<IAlertRtProcServerMessagePayload>();
                    payload.HealthCareEventsMessage = serverEvent.GetAlertMessage();
                    payload.iCpId = serverEvent.PanelId;
                    // The device number comes from the alert message built just above, so it needs
                    // GetAlertMessage to return a message with a SpecificEvent.
                    payload.iDevId = payload.HealthCareEventsMessage.SpecificEvent.deviceNumber;
                    payload.dTime = serverEvent.LocalTime;
                    payload.dLogTime = serverEvent.UtcTime;
                    payload.iType = "SE";
                    payload.iState = 1;
                    payload.originalMsg = "ServerEvent";

                    var message = _serverMessageBuilder.Build(payload);
                    // Reading Result blocks until the publish finishes; a failed publish surfaces
                    // here as an AggregateException and is logged below.
                    var pubResults = publisherProxy.Publish(message).Result;
                }
            }
            catch (Exception ex)
            {
                Helpers.GeneralHelpers.WriteToLog($"Error in ServerEventHandler.PublishEventToAlertHandler, ex:{ex}");
                throw;
            }
        }
    }
}
