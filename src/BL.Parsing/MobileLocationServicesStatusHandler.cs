/*
 * Turns an application status event into a mobile application location status event and publishes
 * it through the "ParserActivities" publisher. ShouldRun accepts ApplicationStatus events.
 * HandleServerMessage casts the event and has CreateMobileApplicationStatusEvent fill a
 * factory-made event. It then wraps that event in a payload and message and waits for the publish
 * to finish. The new event's type is the one
 * MobileLocationServicesStatusSpecificEventHandler.ShouldRun accepts.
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
    public class MobileLocationServicesStatusHandler : IServerEventHandleExtension
    {
        private readonly IServerMessageBuilder _serverMessageBuilder;
        private readonly IServerMessagePayloadFactory _serverMessagePayloadFactory;
        private readonly IServerEventFactory _serverEventFactory;

        public MobileLocationServicesStatusHandler(IServerMessageBuilder serverMessageBuilder, IServerMessagePayloadFactory serverMessagePayloadFactory, IServerEventFactory serverEventFactory)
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
        /// Returns true once the message is published and false if any step throws. serializedEvent
        /// is not read.
        /// </summary>
        public bool HandleServerMessage(IServerEvent serverEvent, string serializedEvent)
        {
            try
            {
                var outboundMessagePayload = _serverMessagePayloadFactory.Build<IServerEventServerMessagePayload>();
                // The cast happens here, so an event of another type throws InvalidCastException
                // into this method's catch and yields false. If CreateMobileApplicationStatusEvent
                // fails it returns null, and the payload is still built and published with a null
                // event.
                outboundMessagePayload.ServerEvent = CreateMobileApplicationStatusEvent((IMobileApplicationStatusServerEvent)serverEvent);

                var outboundMessage = _serverMessageBuilder.Build(outboundMessagePayload);

                // Each call takes a proxy from the shared cache and disposes it when the using
                // block ends.
                using (var publisherProxy = ServiceBrokerCache.Instance.GetPublisherProxy("ParserActivities"))
                {
                    // Result blocks the thread until publishing completes, and a failed publish
                    // surfaces as an exception caught below.
                    var publishedMessage = publisherProxy.Publish(outboundMessage).Result;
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
        /// Asks the factory for a MobileApplicationLocationStatus event based on the incoming one.
        /// It copies ApplicationStatus.LocationServices into LocationsServicesStatus and
        /// ApplicationStatus.ApplicationId into DeviceId. Any error is logged and null is returned.
        /// </summary>
        private IServerEvent CreateMobileApplicationStatusEvent(IMobileApplicationStatusServerEvent serverEvent)
        {
            try
            {
                var mobileApplicationLocationStatusServerEvent = (IMobileApplicationLocationStatusServerEvent)_serverEventFactory.CreateServerEvent(ServerEventTypesEnum.MobileApplicationLocationStatus, serverEvent);
                mobileApplicationLocationStatusServerEvent.LocationsServicesStatus = serverEvent.ApplicationStatus.LocationServices;
                mobileApplicationLocationStatusServerEvent.DeviceId = serverEvent.ApplicationStatus.ApplicationId;

                return mobileApplicationLocationStatusServerEvent;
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
