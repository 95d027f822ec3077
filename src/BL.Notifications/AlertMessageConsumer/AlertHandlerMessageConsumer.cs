/*
 * Receives alert messages from the service broker and routes each one by header type to one of
 * three typed handlers: real-time processing alerts, regular alerts and manual alerts. Each
 * handler builds an IAlertMsg with AlertMsgBuilder and runs it through FilterAll, which first
 * stamps the vendor id and service package onto it. Alerts that pass take the type-specific path,
 * and alerts that are rejected are written to the discarded-alerts store. Real-time alerts also
 * pass the constructor-resolved filters, are checked against existing alerts by raw id, may be
 * published to the event uploader, and are always recorded through IAlertHandler. Regular and
 * manual alerts are stored and then handed to every notifier extension.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using ServiceBroker.Infrastructure;
using ServiceBroker.Infrastructure.Cache;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Enums;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using ServiceBroker.Infrastructure.Payload;
using WeR.Infrastructure;
using WeR.Infrastructure.AOP;
using WeR.Infrastructure.Configuration;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.EnvironmentVariables;
using WeR.Infrastructure.Extensions;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel.Extentions;
using WeR.Infrastructure.Interfaces.Alerts;
using WeR.Infrastructure.Interfaces.Extensions;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.Panels;
using WeR.Infrastructure.ServicePackages;
using WeR.Infrastructure.Serialization;
using ServiceBroker.Infrastructure.Interfaces.Publisher;

namespace BL.Notifications.AlertMessageConsumer
{
    public class AlertHandlerMessageConsumer : IServiceBrokerMessageConsumerBlMessageHandler<IAlertServerMessagePayload>, IDisposable
    {
        public static string RegistrationName = "ADLAlertHandler";

        private readonly IAlertAPI _alertApi;
        /// <summary>
        /// Resolved once in the constructor and used only by HandleAlertRtProc, while FilterAll
        /// resolves the filter extensions again on every call.
        /// </summary>
        private readonly List<IAlertHandlerFilterExtension> _alertFilters;
        private readonly IExistingEventsHandler _eventsHandler;
        private readonly IServerMessagePayloadFactory _serverMessagePayloadFactory;
        private readonly IServerMessageBuilder _serverMessageBuilder;
        private readonly IAlertProcessingHandler _alertProcessingHandler;
        /// <summary>
        /// Read once at construction with a default of true, so changing the setting later has no
        /// effect until the consumer is rebuilt.
        /// </summary>
        private readonly bool _sendAlertsToEventUploader;
        protected readonly Logger Logger = new(typeof(AlertHandlerMessageConsumer), WeRLogicalUnit.BLNotifications);

        private readonly ServiceBrokerMessageConverter<IAlertServerMessagePayload>
            _messagePayloadConverterAlert = new();

        private readonly ServiceBrokerMessageConverter<IAlertRtProcServerMessagePayload>
            _messagePayloadConverterAlertRtProc = new();

        private readonly ServiceBrokerMessageConverter<IAlertManualMessagePayload> _messagePayloadConverterAlertManual =
            new();

        private readonly AlertMsgBuilder _alertMsgBuilder = new();

        public AlertHandlerMessageConsumer(IAlertAPI alertApi, IExistingEventsHandler eventsHandler,
            IServerMessagePayloadFactory serverMessagePayloadFactory, IServerMessageBuilder serverMessageBuilder,
            IAlertProcessingHandler alertProcessingHandler)
        {
            _alertApi = alertApi;
            _eventsHandler = eventsHandler;
            _serverMessagePayloadFactory = serverMessagePayloadFactory;
            _serverMessageBuilder = serverMessageBuilder;
            _alertProcessingHandler = alertProcessingHandler;
            // ToList takes a snapshot, so filters registered after construction are not seen by
            // the real-time second filter pass.
            _alertFilters = IocManager.Instance.ResolveAll<IAlertHandlerFilterExtension>().ToList();
            _sendAlertsToEventUploader = ConfigurationReaderHandler.Instance.GetValue<bool>(
                EnvironmentVariableTypesEnum.SendAlertsToEventUploader, defaultValue: true);
        }

        public MessageConsumerResponse HandleMessage(IServerMessagePayload message)
        {
            try
            {
                // Any other message type falls out of the switch and gets an ERROR response, as
                // does any exception thrown during conversion or handling.
                switch (message.Header.MessageType)
                {
                    case ServerMessageTypes.ALERT_MESSAGE_RT_PROC_TYPE:
                        return HandleMessage(_messagePayloadConverterAlertRtProc.GetMessage(message));
                    case ServerMessageTypes.ALERT_MESSAGE_TYPE:
                        return HandleMessage(_messagePayloadConverterAlert.GetMessage(message));
                    case ServerMessageTypes.ALERT_MESSAGE_MANUAL:
                        return HandleMessage(_messagePayloadConverterAlertManual.GetMessage(message));

                    default:
                        break;
                }
            }
            catch (Exception e)
            {           
                Logger.Error(e);
            }

            // Reached only for unknown message types or after a caught exception, because each
            // known type returns from inside the switch.
            var response = new MessageConsumerResponse
            {
                ResponseType = MessageConsumerResponseTypes.ERROR
            };

            return response;
        }

        /// <summary>
        /// Stores an alert that a filter rejected, along with its four timestamps and its full JSON
        /// form; the DAL is resolved on each call.
        /// </summary>
        private void SaveDiscardedAlert(IAlertMsg alertMsg)
        {
            var alertHandlerDiscardedAlertsDal = IocManager.Instance.Resolve<IAlertHandlerDiscardedAlertsDal>();
            var jsonSerialization = alertMsg.ToJson();
            // When SpecificEvent is null, the literal text "null" is stored as the event code
            // instead of an empty value.
            alertHandlerDiscardedAlertsDal.SaveDiscardedAlert(
                alertMsg.PanelId,
                alertMsg.ServerTime,
                alertMsg.ServerUtcTime,
                alertMsg.PanelTime,
                alertMsg.PanelUtcTime,
                alertMsg.SpecificEvent?.ehcpEvent.ToString() ?? "null",
                jsonSerialization);
        }

        [MethodTimeLogger]
        [GenericExceptionHandlerAspect(new Type[] { }, WeRLogicalUnit.GenericAspectsMesssageHandlers,
            EGenericOperationType.RemoteProcedure, true, default, false)]
        public MessageConsumerResponse HandleMessage(IAlertRtProcServerMessagePayload message)
        {
            // The alert is built from the payload before filtering, so FilterAll enriches and
            // checks this built object.
            var alertMessage = _alertMsgBuilder.CreateEventMessage(message);
            if (FilterAll(alertMessage))
            {
                // Only a false result from the real-time path gives ERROR; an alert discarded by
                // FilterAll is saved and still answered with OK.
                if (!HandleAlertRtProc(message))
                {
                    return new MessageConsumerResponse
                    {
                        ResponseType = MessageConsumerResponseTypes.ERROR
                    };
                }
            }
            else
            {
                SaveDiscardedAlert(alertMessage);
            }

            return MessageConsumerResponse.CreateOk();
        }

        [MethodTimeLogger]
        [GenericExceptionHandlerAspect(new Type[] { }, WeRLogicalUnit.GenericAspectsMesssageHandlers,
            EGenericOperationType.RemoteProcedure, true, false, false)]
        public bool HandleAlertRtProc(IAlertRtProcServerMessagePayload alertMessage)
        {
            try
            {
                // All() returns true for an empty filter list. An alert rejected here is neither
                // handled nor saved as discarded, yet the method still returns true and the caller
                // answers OK.
                var filtered = _alertFilters.All(o => o.ShouldPass(alertMessage.HealthCareEventsMessage));
                if (filtered)
                {
                    HandleV1Alerts(alertMessage);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return false;
            }

            return true;
        }

        [MethodTimeLogger]
        [GenericExceptionHandlerAspect(new Type[] { }, WeRLogicalUnit.GenericAspectsMesssageHandlers,
            EGenericOperationType.RemoteProcedure, true, false, false)]
        private bool HandleV1Alerts(IAlertRtProcServerMessagePayload alertMessage)
        {
            try
            {
                // Starts true and is cleared only when a duplicate alert is found and no updater
                // extension reports a change, which then stops publishing to the event uploader.
                var shouldNotifyPaganini = true;
                Logger.Info(
                    $"HandleV1Alerts cpId = {alertMessage.iCpId} alertMessage.originalMsg = {alertMessage.originalMsg}");
                var handled = false;
                // Declared outside the inner try so the recording step after it can still read the
                // timestamps if the inner block throws.
                IAlertMsg healthCareEventsMessage = null;
                try
                {
                    healthCareEventsMessage = alertMessage.HealthCareEventsMessage;
                    // EVENT_SERVICES_ARM_ALS events skip both the duplicate check and processing,
                    // so handled stays false and they are logged as not handled, but they can
                    // still be published below.
                    if (healthCareEventsMessage.SpecificEvent.ehcpEvent != EHCP_EVENT.EVENT_SERVICES_ARM_ALS)
                    {
                        //check if alert sent twice (panel retry policy)
                        var existingAlert =
                            _eventsHandler.GetExistingAlertMsgByRawId(healthCareEventsMessage.AlertRawId);
                        if (existingAlert == null)
                        {
                            // handled starts false, so the compound OR gives the same result as a
                            // plain assignment of the ProcessAlert result.
                            handled |=
                                _alertProcessingHandler.ProcessAlert(healthCareEventsMessage,
                                    alertMessage.dTime, alertMessage.iCpId, alertMessage.originalMsg);
                        }
                        else
                        {
                            // A repeated raw id is not processed again. Instead the updater
                            // extensions decide whether the event uploader should still be told,
                            // and the alert counts as handled.
                            shouldNotifyPaganini =
                                NotifyExtendersOnUpdateEvent(alertMessage.HealthCareEventsMessage, existingAlert);
                            handled = true;
                        }
                    }


                    if (!handled)
                    {
                        Logger.Info("HandleV1Alerts",
                            $"Couldn't handle alert of type: {healthCareEventsMessage.SpecificEvent.ehcpEvent}",
                            healthCareEventsMessage.PanelId, alertMessLine: alertMessage.originalMsg);
                    }

                    Logger.Info("HandleV1Alerts",
                        string.Format(
                            "SendAlertsToEventUploader= {0}, handled= {1}, panelId= {2}, Originalmessage= {3}",
                            _sendAlertsToEventUploader, handled, healthCareEventsMessage.PanelId,
                            alertMessage.originalMsg));

                    // Evaluated on every pass, even when publishing is switched off, so filter
                    // extensions run regardless of the setting.
                    var filteredOut = FilterEventForEventUploaderExtention(healthCareEventsMessage);
                    // Publishing needs all three conditions. For example, a duplicate with no
                    // updater change gives shouldNotifyPaganini false and nothing is published.
                    if (_sendAlertsToEventUploader && shouldNotifyPaganini && !filteredOut)
                    {
                        // The using declaration disposes the publisher proxy when this if block
                        // ends.
                        using var publisher = ServiceBrokerCache.Instance.GetPublisherProxy("AlertHandler");
                        var message = _serverMessagePayloadFactory.Build<IEupHealthCareServerMessagePayload>();
                        // The TryParse result is ignored, so a non-numeric account such as "12AB"
                        // gives AccountId 0.
                        int.TryParse(healthCareEventsMessage.panelAccount, out var accountId);
                        message.AccountId = accountId;
                        message.PanelId = healthCareEventsMessage.PanelId;
                        message.HealthCareEventsMessage = healthCareEventsMessage;
                        message.EventCode = healthCareEventsMessage.SpecificEvent.ehcpEvent.ToString();
                        var serverMessage = _serverMessageBuilder.Build(message);
                        // Blocks on the publish task and throws away its result; a failure
                        // surfaces as an exception that the inner catch logs.
                        _ = publisher.Publish(serverMessage).Result;
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                }

                // Runs after the inner try/catch, so the raw alert is recorded even when
                // processing or publishing failed. If HealthCareEventsMessage was null, this line
                // throws and the outer catch returns false.
                IocManager.Instance.Resolve<IAlertHandler>()
                    .AddAlertRtProc(alertMessage.iCpId, alertMessage.iDevId, healthCareEventsMessage.PanelTime,
                        healthCareEventsMessage.ServerTime,
                        alertMessage.iType, alertMessage.iParam1, alertMessage.iParam2,
                        alertMessage.iParam3,
                        alertMessage.iParam4, alertMessage.iParam5, 1, alertMessage.originalMsg,
                        healthCareEventsMessage.PanelUtcTime, healthCareEventsMessage.ServerUtcTime);
                Logger.Info("HandleV1Alerts", $"HandleV1Alerts handled = {handled}", alertMessage.iCpId,
                    alertMessLine: alertMessage.originalMsg);

                return handled;
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return false;
            }
        }

        [MethodTimeLogger]
        [GenericExceptionHandlerAspect(new Type[] { }, WeRLogicalUnit.GenericAspectsMesssageHandlers,
            EGenericOperationType.RemoteProcedure, true, false, false)]
        private bool NotifyExtendersOnUpdateEvent(IAlertMsg newAlertMsg, IExistingAlertAttributes existingAlertAttributes)
        {
            // Starts false, so with no updater extensions registered a duplicate alert is not
            // published.
            bool shouldNotifyPaganini = false;

            // Every extender is called even after one returns true, because each may apply its own
            // update to the existing alert.
            foreach (var extender in IocManager.Instance.ResolveAll<IExistingEventUpdater>())
            {
                if (extender.Update(newAlertMsg, existingAlertAttributes))
                {
                    shouldNotifyPaganini = true;
                }
            }

            return shouldNotifyPaganini;
        }

        [MethodTimeLogger]
        public MessageConsumerResponse HandleMessage(IAlertServerMessagePayload message)
        {
            var alertMessage = _alertMsgBuilder.CreateEventMessage(message);
            if (FilterAll(alertMessage))
            {
                // The integer fields of the payload are cast directly to the alert group, alert
                // type and device family enums before the alert is created.
                _alertApi.CreatNewAlert(message.iCpId, (eAlertGroupType) message.eAlrtGroupType,
                    (E_AlertType) message.eAlrtSubType,
                    message.sAlertTxt, message.iAlertState, message.dAlrtDt, message.sDeviceLabel,
                    message.iDvRoomId,
                    message.sSvrt, message.sMsgPrm, message.bSendSms, message.bSendMail, message.bSetBypass,
                    message.sAlrtInfo, (AlertDeviceFamily) message.deviceFamily, message.genericParam,
                    alertMessage);
                // Notifiers run only after the alert has been created, and only for alerts that
                // passed FilterAll.
                NotifyAll(alertMessage);
            }
            else
            {
                SaveDiscardedAlert(alertMessage);
            }

            return MessageConsumerResponse.CreateOk();
        }

        [MethodTimeLogger]
        public MessageConsumerResponse HandleMessage(IAlertManualMessagePayload message)
        {
            // The group type field is reused as the manual alert type for this message kind.
            var alertType = (ManualAlertType) message.eAlrtGroupType;
            var alertMessage = _alertMsgBuilder.CreateEventMessage(message);
            if (FilterAll(alertMessage))
            {
                // The DAL is resolved on each call, and the built alert message is saved together
                // with the raw payload fields.
                IocManager.Instance.Resolve<IAlertsDal>().SaveManualAlert(message.iCpId, alertType, message.sAlertTxt,
                    (AlertStates) message.iAlertState, message.param1, message.param2, message.installId,
                    alertMessage);
                NotifyAll(alertMessage);
            }
            else
            {
                SaveDiscardedAlert(alertMessage);
            }

            return MessageConsumerResponse.CreateOk();
        }

        [MethodTimeLogger]
        private bool FilterAll(IAlertMsg message)
        {
            // every alert taken in carries its panel's account's vendor and service package, which its e-mails read
            var panelId = IocManager.Instance.Resolve<IPanelsDataManagerAdl>().GetPanelIdByAccountIdentifier(message.panelAccount);
            // With no panel found for the account, VendorId becomes 0; otherwise it takes the
            // GroupId of that panel's info.
            message.VendorId = panelId == null ? 0 : IocManager.Instance.Resolve<IPanelsDataManager>().GetPanelInfoById(panelId.Value).GroupId;
            // The enrichment happens before any filter runs, so filters can use VendorId and
            // ServicePackage.
            message.ServicePackage = IocManager.Instance.Resolve<IServicePackageDataAccess>().GetPackageForAccount(message.panelAccount);
            // Stops at the first filter that rejects, so later filters are not called. With no
            // extensions registered, every alert passes.
            foreach (var extension in IocManager.Instance.ResolveAll<IAlertHandlerFilterExtension>())
            {
                if (!FilterSingle(message, extension))
                {
                    return false;
                }
            }

            return true;
        }

        [MethodTimeLogger]
        [GenericExceptionHandlerAspect(new Type[] { }, WeRLogicalUnit.GenericAspectsMesssageHandlers,
            EGenericOperationType.RemoteProcedure, true, false, false)]
        private bool FilterSingle(IAlertMsg message, IAlertHandlerFilterExtension filter)
        {
            // Kept as its own method so the exception aspect applies to each filter call
            // separately.
            return filter.ShouldPass(message);
        }

        [MethodTimeLogger]
        private void NotifyAll(IAlertMsg message)
        {
            // Each registered notifier is called in turn, and none of them can stop the rest from
            // being called.
            foreach (var notifier in IocManager.Instance.ResolveAll<IAlertHandlerNotifierExtension>())
            {
                NotifySingle(message, notifier);
            }
        }

        [MethodTimeLogger]
        [GenericExceptionHandlerAspect(new Type[] { }, WeRLogicalUnit.GenericAspectsMesssageHandlers,
            EGenericOperationType.RemoteProcedure, true, default, false)]
        private void NotifySingle(IAlertMsg message, IAlertHandlerNotifierExtension notifier)
        {
            // One notifier per call, so the exception aspect wraps each notifier on its own.
            notifier.Notify(message);
        }
        
        [MethodTimeLogger]
        [GenericExceptionHandlerAspect(new Type[] { }, WeRLogicalUnit.GenericAspectsMesssageHandlers,
            EGenericOperationType.RemoteProcedure, true, false, false)]
        private bool FilterEventForEventUploaderExtention(IAlertMsg newAlertMsg) 
        {
            foreach (var filter in IocManager.Instance.ResolveAll<IAlertMsgEventUploaderFilter>())
            {
                if (filter.IsFiltered(newAlertMsg))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The class holds no resources that need releasing, so Dispose does nothing; each
        /// publisher proxy is disposed where it is used.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
