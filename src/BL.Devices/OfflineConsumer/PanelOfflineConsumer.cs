/*
 * Turns broker messages that name a range of panel ids into offline notifications, choosing the
 * path by the message's group type. For panel offline groups it loads the panels in the range,
 * then for each one publishes an alert to "Parser" and an activity to "ParserActivities" before
 * marking that panel offline. For paired device offline groups it publishes a paired device
 * communication lost event for each device, then sends all of their notification state ids in a
 * single update. Each publish blocks on its result, so messages go out one at a time in list
 * order. Any exception while handling yields a Nack; every other outcome, including an unknown
 * group type, is acknowledged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.ServerEvent;
using WeR.Infrastructure.Interfaces.TimeZone;
using WeR.Infrastructure.Entites.TimeZone;
using ServiceBroker.Infrastructure.Cache;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using ServiceBroker.Infrastructure.Dto;
using WeR.Infrastructure.Interfaces.Helpers;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.Devices.OfflineConsumer
{
    public class PanelOfflineConsumer : IServiceBrokerMessageConsumerBl<IPanelGroupsServerMessagePayload>
    {
        /// <summary>
        /// Not readonly because MessagePayloadConverter creates it on first access.
        /// </summary>
        private ServiceBrokerMessageConverter<IPanelGroupsServerMessagePayload> _messagePayloadConverter;
        private readonly IPanelsDataManagerAdl _panelsDataManager;
        private readonly IServerMessageBuilder _serverMessageBuilder;
        private readonly ITimeZoneEventHandler _timeZoneEventHandler;
        private readonly IServerEventFactory _serverEventFactory;
        private readonly IDevicesDataManagerAdl _devicesDataManagerAdl;
        private readonly IServerMessagePayloadFactory _serverMessagePayloadFactory;
        private readonly IServiceBrokerCache _serviceBrokerCache;
        
        public static string RegistrationName = "PanelOfflineAdl";
        private readonly Logger _logger = new(typeof (PanelOfflineConsumer), WeRLogicalUnit.g8);
        
        public PanelOfflineConsumer(
            IServerMessageBuilder serverMessageBuilder,
            IPanelsDataManagerAdl panelsDataManager,
            IServiceBrokerCache serviceBrokerCache,
            ITimeZoneEventHandler timeZoneEventHandler,
            IServerEventFactory serverEventFactory,
            IDevicesDataManagerAdl devicesDataManagerAdl,
            IServerMessagePayloadFactory serverMessagePayloadFactory)
        {
            _serverMessageBuilder = serverMessageBuilder;
            _panelsDataManager = panelsDataManager;
            _serviceBrokerCache = serviceBrokerCache;
            _timeZoneEventHandler = timeZoneEventHandler;
            _serverEventFactory = serverEventFactory;
            _devicesDataManagerAdl = devicesDataManagerAdl;
            _serverMessagePayloadFactory = serverMessagePayloadFactory;
        }

        /// <summary>
        /// The conversion runs before the typed overload's try block, so an exception thrown by
        /// GetMessage reaches the caller instead of becoming a Nack.
        /// </summary>
        public MessageConsumerResponse HandleMessage(IServerMessagePayload message)
        {
            return HandleMessage(MessagePayloadConverter.GetMessage(message));
        }

        /// <summary>
        /// Created on first use and reused for every later message.
        /// </summary>
        public ServiceBrokerMessageConverter<IPanelGroupsServerMessagePayload> MessagePayloadConverter =>
            _messagePayloadConverter ??= new ServiceBrokerMessageConverter<IPanelGroupsServerMessagePayload>();
        
        /// <summary>
        /// Exceptions from either handler are logged with the group type and the message, then
        /// turned into a Nack. Anything already published or stored before the failure stays in
        /// place.
        /// </summary>
        public MessageConsumerResponse HandleMessage(IPanelGroupsServerMessagePayload message)
        {
            try
            {
                switch (message.GroupType)
                {
                    case PanelGroupsPayloadTypesEnum.PanelOfline: 
                        HandleMessagePanelOffline(message);
                        break;
                    case PanelGroupsPayloadTypesEnum.PairedDeviceOffline:
                        HandleMessagePairedDeviceOffline(message);
                        break;
                    default:
                        _logger.Warn("HandleMessage", $"Unknown GroupType: {message.GroupType.ToString()}");
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "HandleMessage", message.GroupType.ToString(), message);
                return MessageConsumerResponse.Nack();
            }
            return MessageConsumerResponse.CreateOk();
        }

        private void HandleMessagePairedDeviceOffline(IPanelGroupsServerMessagePayload message)
        {
            // The publisher is disposed only after every event is sent and the state update has
            // run.
            using (var publisher = _serviceBrokerCache.GetPublisherProxy("ParserActivities"))
            {
                // The times are read once, so every event in this batch carries the same local and
                // UTC timestamps. First throws if either time type is missing, and HandleMessage
                // then returns a Nack.
                var panelTimes = DateTimeService.GetAll().ToList();
                var localTime = panelTimes.First(o => o.DateTimeType == DateTimeProviderTypeEnum.PanelTime).Value;
                var utcTime = panelTimes.First(o => o.DateTimeType == DateTimeProviderTypeEnum.PanelUtcTime).Value;
                
                var pairedDevicesWhichPanelHarToNotify =
                    _devicesDataManagerAdl.GetPairedDevicesWithOfflineState(message.StartPanelId, message.EndPanelId);

                foreach (var pairedDeviceOfflinePanel in pairedDevicesWhichPanelHarToNotify)
                {
                    // The cast throws InvalidCastException if the factory returns any other event
                    // type for this enum value.
                    var eventPayload = (IPairedDeviceCommunicationLostServerEvent)_serverEventFactory.CreateServerEvent(
                        ServerEventTypesEnum.PairedDeviceCommunicationLost, null);
                    eventPayload.PanelId = pairedDeviceOfflinePanel.PanelId;
                    eventPayload.Account = pairedDeviceOfflinePanel.Account;
                    eventPayload.DeviceId = pairedDeviceOfflinePanel.DeviceIdentifier;
                    eventPayload.LocalTime = localTime;
                    eventPayload.UtcTime = utcTime;
                    // The server time fields reuse the panel times read above.
                    eventPayload.ServerTime = localTime;
                    eventPayload.ServerUtcTime = utcTime;
                    eventPayload.SenderId = "Server";
                    eventPayload.SenderType = "Server";

                    var payload = _serverMessagePayloadFactory.Build<IServerEventServerMessagePayload>();
                    payload.ServerEvent = eventPayload;
                    var serverMessage = _serverMessageBuilder.Build(payload);

                    // Blocking on Result makes each publish finish before the next event is built.
                    // A failed publish surfaces as an exception here.
                    _ = publisher.Publish(serverMessage).Result;
                }

                // The state update runs only after the loop, so a publish failure leaves every
                // device in the batch without a recorded state. An empty result skips the call.
                if (pairedDevicesWhichPanelHarToNotify.Any())
                {
                    _devicesDataManagerAdl.SetPairedDeviceOnlineState(pairedDevicesWhichPanelHarToNotify
                        .Select(o => o.PanelDeviceNotificationStateId).ToList(), utcTime);
                }
            }
        }

        private void HandleMessagePanelOffline(IPanelGroupsServerMessagePayload message)
        {
            // Alerts and activities go to separate publishers, and both are disposed when this
            // method returns.
            using (var publisher = _serviceBrokerCache.GetPublisherProxy("Parser"))
            using (var activityPublisher = _serviceBrokerCache.GetPublisherProxy("ParserActivities"))
            {

                // Get offline panels
                List<IPanelBaseDataAdl> offlinePanels;
                offlinePanels = _panelsDataManager.GetPanelLogicalOnlineState(message.StartPanelId, message.EndPanelId);

                foreach (var offlinePanel in offlinePanels)
                {
                    PublishOfflineMessage(publisher, offlinePanel);
                    PublishActivity(activityPublisher, offlinePanel);
                    // Runs only after both publishes for this panel succeed. If one throws, the
                    // loop stops, so this panel and all later panels keep their current state.
                    _panelsDataManager.SetPanelOnlineState(offlinePanel.PanelId, false); 
                }
            }
        }
        
        private void PublishActivity(
            IPaganiniPublisherProxy publisher,
            IPanelBaseDataAdl offlinePanel)
        {
            // The built message goes to whichever publisher the caller passes in, which is
            // "ParserActivities" when called from HandleMessagePanelOffline.
            var activityPayload = GetActivitiesPayload(offlinePanel);
            var message = _serverMessageBuilder.Build(activityPayload);
            _ = publisher.Publish(message).Result;
        }

        /// <summary>
        /// Each payload carries exactly one activity, keyed by the panel's id and serial.
        /// </summary>
        private IActivitiesServerMessagePayload GetActivitiesPayload(IPanelBaseDataAdl offlinePanel)
        {
            var payload = _serverMessagePayloadFactory.Build<IActivitiesServerMessagePayload>();

            payload.PanelId = offlinePanel.PanelId;
            payload.PanelSerial = offlinePanel.PanelSerial;
            // Assumes the factory returns the payload with Activities already created, because Add
            // is called on it directly.
            payload.Activities.Add(BuildSingleActivity());
            
            return payload;
        }

        private static IActivitiesServerMessagePayloadSingleActivity BuildSingleActivity()
        {
            // Resolved from the global IocManager rather than injected, so the method needs no
            // instance state.
            var payload = IocManager.Instance.Resolve<IActivitiesServerMessagePayloadSingleActivity>();
                        
            // These are fixed values, the same for every offline panel. ActivityDate is left null.
            payload.Order = 1;
            payload.DeviceTypeId = 99;
            payload.PanelDeviceId = 99;
            payload.SigId = 1;
            payload.Temperature = 0;
            payload.ActivityDate = null;
            
            return payload;
        }

        /// <summary>
        /// Builds the alert and blocks until the "Parser" publisher accepts it. Any failure
        /// propagates up to HandleMessage.
        /// </summary>
        private void PublishOfflineMessage(IPaganiniPublisherProxy publisher, IPanelBaseDataAdl offlinePanel)
        {
            var alertPayload = GetOfflineAlertPayload(offlinePanel);
            var message = _serverMessageBuilder.Build(alertPayload);

            _ = publisher.Publish(message).Result;
        }

        /// <summary>
        /// Two time sources are mixed here. The alert date comes from DateTimeService, while the
        /// four time fields come from the time zone handler for this specific panel.
        /// </summary>
        private IAlertServerMessagePayload GetOfflineAlertPayload(IPanelBaseDataAdl offlinePanel)
        {
            var payload = _serverMessagePayloadFactory.Build<IAlertServerMessagePayload>();
                        
            // Get panel time
            var timeInfo = _timeZoneEventHandler.HandleEventTimeZone(offlinePanel.PanelId);
            
            payload.iCpId = offlinePanel.PanelId;
            payload.eAlrtGroupType = 4; //  Device Section
            payload.eAlrtSubType = 17; // Panel Offline Sub Type
            payload.sAlertTxt = "E_ALERT_TYPE_COMMUNICATION_FAULT";
            payload.iAlertState = 0;
            // Read separately from timeInfo, so this value can differ from payload.PanelTime.
            payload.dAlrtDt = DateTimeService.Get(DateTimeProviderTypeEnum.PanelTime).Value;
            payload.sDeviceLabel = "ControlPanel";
            payload.iDvRoomId = 0;
            payload.sSvrt = "LVL_LOW";
            payload.sMsgPrm = "";
            payload.bSendSms = true;
            payload.bSendMail = true;
            payload.bSetBypass = false;
            
            payload.PanelTime = timeInfo.PanelTime;
            payload.PanelUtcTime = timeInfo.PanelUtcTime;
            payload.ServerTime = timeInfo.ServerTime;
            payload.ServerUtcTime = timeInfo.ServerUtcTime;
            return payload;
        }
        

        /// <summary>
        /// There is nothing to release, because both handlers dispose their publishers at the end
        /// of each call.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
