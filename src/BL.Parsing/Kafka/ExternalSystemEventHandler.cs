using System;
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.ServicePackages;
using Newtonsoft.Json.Linq;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.Interfaces.KafkaEvents;
using WeR.Infrastructure.SystemParameters;
using WeR.Infrastructure.Extenders;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using ServiceBroker.Infrastructure.Cache;
using ServiceBroker.Infrastructure.Interfaces;
using WeR.Infrastructure.ServicePackages.ReadModel;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using Newtonsoft.Json;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Entites.TimeZone;
using WeR.Infrastructure.Interfaces.TimeZone;

namespace BL.Parsing.Kafka
{
    /// <summary>
    /// Turns external events (Kafka batches or single Pers events) into stored account state and
    /// alerts, but only for accounts whose service package supports IControl.
    /// </summary>
    public class ExternalSystemEventHandler : IExternalSystemEventHandler
    {
        private readonly Logger _logger = new Logger(typeof(ExternalSystemEventHandler), WeRLogicalUnit.DataAccess);

        private readonly IServicePackageDataAccess _servicePackageDataAccess;
        private readonly IExternalSystemEventsDataAccess _kafkaEventDataAccess;
        private readonly IExternalSystemEventFactory _kafkaEventFactory;
        private readonly IServerMessageBuilder _serverMessageBuilder;
        private readonly IServerMessagePayloadFactory _serverMessagePayloadFactory;
        private readonly ISystemParametersManager _systemParametersManager;
        private readonly IPanelsDataManagerAdl _panelsDataManagerAdl;
        private readonly ITimeZoneEventHandler _timeZoneEventHandler;

        public ExternalSystemEventHandler(IExternalSystemEventsDataAccess kafkaEventDataAccess, 
            IServerMessageBuilder serverMessageBuilder,
            IServerMessagePayloadFactory serverMessagePayloadFactory,
            IServicePackageDataAccess servicePackageDataAccess,
            IExternalSystemEventFactory kafkaEventFactory,
            ISystemParametersManager systemParametersManager,
            IPanelsDataManagerAdl panelsDataManagerAdl,
            ITimeZoneEventHandler timeZoneEventHandler)
        {
            _kafkaEventDataAccess = kafkaEventDataAccess;
            _serverMessageBuilder = serverMessageBuilder;
            _serverMessagePayloadFactory = serverMessagePayloadFactory;
            _servicePackageDataAccess = servicePackageDataAccess;
            _kafkaEventFactory = kafkaEventFactory;
            _systemParametersManager = systemParametersManager;
            _panelsDataManagerAdl = panelsDataManagerAdl;
            _timeZoneEventHandler = timeZoneEventHandler;
        }
    
        public void HandleNewEvent(string originalEvent, ExternalSystemPayloadTypesEnum payloadType)
        {
            // Other payload types are ignored without a log entry.
            switch (payloadType)
            {
                case ExternalSystemPayloadTypesEnum.Kafka:
                    HandleNewEventKafka(originalEvent);
                    break;
                case ExternalSystemPayloadTypesEnum.Pers:
                    HandleNewEventPers(originalEvent);
                    break;
            }
        }

        public void HandleNewEventKafka(string originalEvent)
        {
            // Invalid JSON throws. A missing or non-array "icEvent" only logs a warning.
            var ic_event_token = JObject.Parse(originalEvent)["icEvent"];
            var ic_AllEvents = ic_event_token as JArray;

            if (ic_AllEvents == null || !ic_AllEvents.Any())
            {
                var message =
                    $"Event list is empty. Not found by key icEvent. originalEvent: {originalEvent}";
                _logger.Warn(nameof(HandleNewEventKafka), message);
                return;
            }

            foreach (var ic_event in ic_AllEvents)
            {
                var eventJson = ic_event as JObject;
                var mediaType = eventJson.SafeReadValueFromElement("mediaType");
                var mediaValue = eventJson.SafeReadValueFromElement("value");

                // Unknown media types are logged and skipped, and the rest of the batch still
                // runs.
                var sysEvent = GetKafkaEvent(mediaType, mediaValue);
                if (sysEvent == null)
                {
                    var message = $"GetKafkaEvent returned null for mediaType: {mediaType}, mediaValue:{mediaValue}. Json: {originalEvent}";
                    _logger.Warn(nameof(HandleNewEventKafka), message);

                    continue;
                }

                // BitValue is set only for bitwise state types with a parseable "true"/"false"
                // value. Otherwise it stays null.
                if (sysEvent.StateType == ExternalSystemStateTypeEnum.Bitwise && bool.TryParse(mediaValue, out var bitValue))
                {
                    sysEvent.BitValue = bitValue;
                }

                sysEvent.InstanceName = eventJson.SafeReadValueFromElement("instanceName");
                var accountIdentifier = GetAccountFromOriginalEvent(eventJson);
                // Accounts without IControl support, or with no panel for the resident code, are
                // skipped without a log entry.
                if (!IsAccountSupportIControlByResidentCode(accountIdentifier))
                {
                    continue;
                }

                sysEvent.ResidentCode = accountIdentifier;

                int? panelId = _panelsDataManagerAdl.GetPanelIdByResidentCode(accountIdentifier);
                if (!panelId.HasValue)
                {
                    continue;
                }

                sysEvent.AccountNumber = _panelsDataManagerAdl.GetPanelAccountByCpId(panelId.Value);
                sysEvent.PanelId = panelId.Value;

                // "ts" is epoch milliseconds. A missing or non-numeric value throws and ends
                // processing of the remaining events in the batch.
                string timestamp = eventJson.SafeReadValueFromElement("ts");
                LoadTimeData(panelId.Value, sysEvent, GetEventDate(timestamp));
                // Only this element's JSON is kept as the original message, not the whole batch.
                HandleNewEvent(sysEvent, ic_event.ToString(), panelId.Value);
            }
        }

        public void HandleNewEventPers(string originalEvent)
        {
           

            // Dates stay as raw strings, so "UtcDate" is converted by
            // SafeParseElementValueFromElementToDates instead of Json.NET's own date handling.
            var settings = new JsonSerializerSettings
            {
                DateParseHandling = DateParseHandling.None
            };

            var eventJson=JsonConvert.DeserializeObject<JObject>(originalEvent, settings);

            var opActCode = eventJson.SafeReadValueFromElement("OpAct");

            // OpAct must be at least four characters with a numeric prefix. Otherwise GetPersEvent
            // throws.
            var sysEvent = GetPersEvent(opActCode);

            if (sysEvent == null)
            {
                var message = $"GetPersEvent returned null for opActCode:{opActCode}. Json: {originalEvent}";
                _logger.Warn(nameof(HandleNewEventPers), message);


                return;
            }

            sysEvent.AccountNumber = eventJson.SafeReadValueFromElement("Xmit");

            // Updaters run before the support check and panel lookup, so they see only the panic
            // type and account number.
            UpdateParsedEventData(sysEvent);

           if (!IsAccountSupportIControlByAccountIdentifier(sysEvent.AccountNumber))
            {
                return;
            }

            int? panelId = _panelsDataManagerAdl.GetPanelIdByAccountIdentifier(sysEvent.AccountNumber);

            if (!panelId.HasValue)
            {
                return;
            }

            sysEvent.PanelId = panelId.Value;

            var timestamp = eventJson.SafeParseElementValueFromElementToDates("UtcDate");
            LoadTimeData(panelId.Value,sysEvent, timestamp);
            HandleNewEvent(sysEvent, originalEvent, panelId.Value);
            
        }

        /// <summary>
        /// The given time is stored as UTC. Panel-local and server times come from the panel's
        /// time-zone handling.
        /// </summary>
        private void LoadTimeData(int panelId, IExternalSystemEvent sysEvent, DateTime UtcTime)
        {
            var timeInfo = _timeZoneEventHandler.HandleEventTimeZoneWithDate(panelId, UtcTime);
            sysEvent.EventUtcDate = UtcTime;
            sysEvent.EventDate = timeInfo.PanelTime;
            sysEvent.ServerTime = timeInfo.ServerTime;
            sysEvent.ServerUtcTime = timeInfo.ServerUtcTime;

        }
        private void UpdateParsedEventData(IExternalSystemEvent sysEvent)
        {
           // Every registered updater whose ShouldRun accepts the event is applied, in resolve
           // order.
           var parsers = IocManager.Instance.ResolveAll<IExternalSystemEventValuesUpdater>().Where(o => o.ShouldRun(sysEvent));

        foreach (var parser in parsers)
        {
            parser.Update(sysEvent);
        }
        }

        private void HandleNewEvent(IExternalSystemEvent sysEvent, string originalEvent, int panelId)
        {
            sysEvent.OriginalMessage = originalEvent;
            sysEvent.PanelId = panelId;

            var accountState = _kafkaEventDataAccess.GetAccountStateForEvent(sysEvent);

            // Events not newer than the latest stored state are dropped, including equal times, so
            // replayed or out-of-order events cannot overwrite newer state.
            if (accountState.StateLatestTime.HasValue && sysEvent.EventUtcDate <= accountState.StateLatestTime)
            {
                return;
            }

            // Arm events update only the arm state. They produce no stored event and no alert.
            if (sysEvent.EventType == ExternalSystemEventTypesEnum.Arm)
            {
                _kafkaEventDataAccess.SaveAccountArmState(sysEvent as KafkaEventArm);
                return;
            }

            var accountStateWithPreferences = _kafkaEventDataAccess.GetAccountStateForEventWithPreferences(sysEvent);

            // Panic events bypass the arm window and the notification preferences: they are always
            // saved and published.
            if (sysEvent.EventType == ExternalSystemEventTypesEnum.Panic)
            {
                _kafkaEventDataAccess.SaveAccountPanicState(sysEvent as PersEventPanic);
                _kafkaEventDataAccess.SaveEvent(sysEvent, accountStateWithPreferences.AccountStateId, originalEvent);
                PublishEventToAlertHandler(sysEvent);
            }
            else
            {
                // While armed (any value other than Disarmed), events inside the window after the
                // last arm change are dropped. For example, with a 30 s window and arming at
                // 10:00:00, an event at 10:00:30 is dropped and one at 10:00:31 is kept.
                if (!string.IsNullOrWhiteSpace(accountStateWithPreferences.ArmStateValue) && accountStateWithPreferences.ArmStateValue !=
                    ExternalSystemArmTypeEnum.Disarmed.ToString())
                {
                    var ignoreEventSeconds = GetIgnoreEventSecondsFromLatestState();
                    if (accountStateWithPreferences.ArmStateLatestTime.HasValue &&
                        accountStateWithPreferences.ArmStateLatestTime.Value.AddSeconds(ignoreEventSeconds) >=
                        sysEvent.EventUtcDate)
                    {
                        return;
                    }
                }
                // With notifications off, nothing is saved, not even bitwise state.
                if (!accountStateWithPreferences.IsSendNotification)
                {
                    return;
                }

                // In send-once mode, later events in a state that already sent one are dropped.
                if (accountStateWithPreferences.IsSendOncePerState && accountStateWithPreferences.IsSentPerState)
                {
                    return;
                }


                if (sysEvent.StateType == ExternalSystemStateTypeEnum.Bitwise)
                {
                    // Bitwise state is saved for every event that gets this far. An event and
                    // alert follow only on a rise to true from a blank or false stored value.
                    // accountState was read before this save, so the comparison uses the previous
                    // value.
                    _kafkaEventDataAccess.SaveAccountBitWiseState(sysEvent);
                    if (sysEvent.BitValue.HasValue && sysEvent.BitValue.Value &&
                        (string.IsNullOrWhiteSpace(accountState.StateValue) || !bool.Parse(accountState.StateValue)))
                    {
                            _kafkaEventDataAccess.SaveEvent(sysEvent, accountStateWithPreferences.AccountStateId,
                                originalEvent);
                            PublishEventToAlertHandler(sysEvent);
                    }
                }
                else
                {
                    _kafkaEventDataAccess.SaveEvent(sysEvent, accountStateWithPreferences.AccountStateId, originalEvent);
                    PublishEventToAlertHandler(sysEvent);
                }
            }
        }

        private IExternalSystemEvent GetKafkaEvent(string mediaType, string mediaValue)
        {
            IExternalSystemEvent kafkaEvent = null;
            // Unknown media types return null. "zone/window" and "zone/doorWindow" both map to
            // WindowSensor.
            switch (mediaType)
            {
                case "zone/co":
                    kafkaEvent = _kafkaEventFactory.CreateEvent(ExternalSystemEventTypesEnum.CarbonMonoxide);
                    break;
                case "zone/door":
                    kafkaEvent = _kafkaEventFactory.CreateEvent(ExternalSystemEventTypesEnum.DoorSensor);
                    break;
                case "zone/window":
                    kafkaEvent = _kafkaEventFactory.CreateEvent(ExternalSystemEventTypesEnum.WindowSensor);
                    break;
                case "zone/doorWindow":
                    kafkaEvent = _kafkaEventFactory.CreateEvent(ExternalSystemEventTypesEnum.WindowSensor);
                    break;
                case "zone/fire":
                    kafkaEvent = _kafkaEventFactory.CreateEvent(ExternalSystemEventTypesEnum.SmokeDetector);
                    break;
                case "zone/flood":
                    kafkaEvent = _kafkaEventFactory.CreateEvent(ExternalSystemEventTypesEnum.FloodSensor);
                    break;
                case "zone/glass":
                    kafkaEvent = _kafkaEventFactory.CreateEvent(ExternalSystemEventTypesEnum.GlassBreakDetector);
                    break;
                case "zone/motion":
                    kafkaEvent = _kafkaEventFactory.CreateEvent(ExternalSystemEventTypesEnum.MotionDetector);
                    break;
                case "sensor/motion":
                    kafkaEvent = _kafkaEventFactory.CreateEvent(ExternalSystemEventTypesEnum.CameraMD);
                    break;
                case "panel/armState":
                    kafkaEvent = _kafkaEventFactory.CreateEvent(ExternalSystemEventTypesEnum.Arm);
                    var armEvent = kafkaEvent as IExternalSystemEventArm;

                    // Unrecognised arm values leave ArmyType as the factory created it.
                    switch (mediaValue)
                    {
                        case "armedAway":
                            armEvent.ArmyType = ExternalSystemArmTypeEnum.Away;
                            break;
                        case "disarmed":
                            armEvent.ArmyType = ExternalSystemArmTypeEnum.Disarmed;
                            break;
                        case "armedNight":
                            armEvent.ArmyType = ExternalSystemArmTypeEnum.ArmedNight;
                            break;
                        case "armedStay":
                            armEvent.ArmyType = ExternalSystemArmTypeEnum.Stay;
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
            return kafkaEvent;
        }

        private IExternalSystemEvent GetPersEvent(string opActCode)
        {
            // Every Pers event is a panic. The first four OpAct characters are the panic type
            // number and the rest is kept as an extra code. For example, "0012AB" gives type 12
            // and extra "AB".
            var sysEvent = _kafkaEventFactory.CreateEvent(ExternalSystemEventTypesEnum.Panic) as IExternalSystemEventPanic;

            if (sysEvent == null)
            {
                return null;
            }

            var panicCode = opActCode.Substring(0, 4);

            var addCode=opActCode.Length > 4 ? opActCode.Substring(4) : string.Empty;

            // Numbers not defined in the enum return null, which the caller logs.
            if (!Enum.IsDefined(typeof(ExternalSystemPanicTypeEnum), int.Parse(panicCode)))
            {
                return null;
            }

            sysEvent.PanicType = (ExternalSystemPanicTypeEnum)Enum.Parse(typeof(ExternalSystemPanicTypeEnum), panicCode);
            sysEvent.AdditionalOpActCode = addCode;

            return sysEvent;
        }

        private bool IsAccountSupportIControlByResidentCode(string residentCode)
        {

            var features = _servicePackageDataAccess.GetServicePackageWithAdditionalFeaturesForAccountByResidentCode(residentCode);

            return IsAccountSupportIControl(features);
           
        }

        private bool IsAccountSupportIControlByAccountIdentifier(string accountIdentifier)
        {

            var features = _servicePackageDataAccess.GetServicePackageWithAdditionalFeaturesForAccountByAccountIdentifier(accountIdentifier);

           return IsAccountSupportIControl(features);
            
        }

        private bool IsAccountSupportIControl(IVendorServicePackageWithAdditionalFeatures features)
        {
            // Only the Bralatra additional-features type with SupportIControl set counts as
            // support. A null features object throws here.
            if (!(features.AdditionalFeatures is IVendorServicePackageAdditionalFeaturesBralatra bralatraFeatures) || !bralatraFeatures.SupportIControl)
            {
                return false;
            }

            return true;
        }

        private DateTime GetEventDate(string timeStamp)
        {
            //timestamp ticks miliseconds from 01.01.1970
            long unixDateTime = long.Parse(timeStamp);

            //convert numbers of tick from 01.01.1970 to start datetime ticks
            unixDateTime = 621355968000000000 + (unixDateTime * 10000);

            // Example: ts 1000 gives 621355968000000000 + 10,000,000 ticks, which is 1970-01-01
            // 00:00:01. The resulting Kind is Unspecified.
            DateTime resultDateTime = new DateTime(unixDateTime);

            return resultDateTime;
        }

        private string GetAccountFromOriginalEvent(JObject eventJson)
        {

            // metaData holds a JSON array stored as a string. Every backslash is stripped before
            // parsing, including any inside values. A missing metaData key throws.
            var account = JArray.Parse(eventJson["metaData"].ToString().Replace("\\", "")).FirstOrDefault(obj => obj["name"].Value<string>() == "externalReference");

            if (account == null)
            {
                // With no externalReference, an empty resident code goes on to the feature lookup.
                return "";
            }

            return account["value"].ToString();
        }

        private int GetIgnoreEventSecondsFromLatestState()
        {
            var systemParameterData = new SystemParameterData
            {
                SystemParameterKey =
                    new SystemParameterKey
                    {
                        CallerName = "BralatraKafkaEventParameters",
                        CallerIdentifier = SystemParameterKey.CallerIdentifierDefault,
                        ParameterKey = "KafkaIgnoreEventSecondsFromLatestState"
                    }
            };

            var systemParameter = _systemParametersManager.LoadDefenition(systemParameterData).FirstOrDefault();

            // Falls back to 30 seconds when the parameter is missing or blank.
            var ignoreEventSeconds = 30;
            if (systemParameter != null && !string.IsNullOrWhiteSpace(systemParameter.Value))
            {
                ignoreEventSeconds = systemParameter.Value.AsInt().Value;
            }

            return ignoreEventSeconds;
        }

        private void PublishEventToAlertHandler(IExternalSystemEvent serverEvent)
        {
            var payload = _serverMessagePayloadFactory.Build<IAlertRtProcServerMessagePayload>();
            payload.iCpId = serverEvent.PanelId;
            // External events are not tied to a panel device, so device, type and state are left
            // at neutral values.
            payload.iDevId = 0;

            payload.dTime = serverEvent.EventDate;
            payload.dLogTime = serverEvent.ServerTime;

            payload.iType = "";
            payload.iState = 0;
            payload.originalMsg = serverEvent.OriginalMessage;

            payload.HealthCareEventsMessage = serverEvent.GetAlertMessage();

            if ((payload.HealthCareEventsMessage.SpecificEvent is IEHCP_Event_AttributeKeeper attributeKeeper))
            {
                var attributes = attributeKeeper.CalculateAttributes();
                payload.HealthCareEventsMessage.AlertAttributes.AddRange(attributes);
            }

            PublishEventToAlertHandler(payload, serverEvent);
        }

        private IServerMessage PublishEventToAlertHandler(IAlertRtProcServerMessagePayload payload, IExternalSystemEvent serverEvent)
        {
            // A publisher proxy is taken and disposed for every single message.
            using (var publisher = ServiceBrokerCache.Instance.GetPublisherProxy("Parser"))
            {
                var serverMessage = _serverMessageBuilder.Build(payload);

                var result = publisher.Publish(serverMessage).Result;
             
                return serverMessage;
            }
        }
    }
}
