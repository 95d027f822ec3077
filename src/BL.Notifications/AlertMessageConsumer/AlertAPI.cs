/*
 * Takes one alert that arrives from the message queue, stores it, and hands it on for
 * notification. CreatNewAlert runs first: it finds or opens an alert-handler session for the panel
 * and derives a sub-status id from it. It then lets the first matching registered state handler
 * translate the alert state and builds the localized message text and event parameters. Last, it
 * inserts the alert row and publishes one notification payload per registered message handler, but
 * only when the panel has an on-duty user. The data-access and messaging services are resolved
 * from the IoC container once per instance and shared by every method. Any failure in
 * CreatNewAlert is rethrown so the queue message is not acknowledged.
 */
using BL.Services.Alerts;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using System.Text;
using ADLResources;
using BL.Notifications.AlertConsumerLogic;
using LORRITOR.Zeus.Core.Model;
using PushSharp.Core;
using WeR.Infrastructure.AOP;
using WeR.Infrastructure.Entites.ADL;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.Alerts;
using WeR.Infrastructure.Interfaces.Analytics;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Logging.Entites;
using BL.Notifications.AlertNotificationMessages;
using BL.Notifications.Extensions;
using ServiceBroker.Infrastructure.Cache;
using ServiceBroker.Infrastructure.Enums;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Extentions;
using ServiceBroker.Infrastructure.Interfaces.Publisher;
using WeR.Infrastructure.Entites.TimeZone;
using WeR.Infrastructure.Infrastructure;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel.Extentions;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.TimeZone;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.ServiceBroker.Dto;
using Logger = WeR.Infrastructure.Logging.Logger;
using ServiceBroker.Infrastructure.Interfaces.Payloads;

namespace BL.Notifications.AlertMessageConsumer
{
    /// <summary>
    /// This clssas contains all life cycle of an alert recevured from MQ.
    /// Main API that should be called.
    /// Alert/Etc received from MQ -->Decision Engine -->Alert API
    /// </summary>
    public class AlertAPI : IAlertAPI
    {
        #region Members

        /// <summary>
        /// One logger shared by all instances, tagged with the Alerts logical unit so its entries
        /// can be grouped.
        /// </summary>
        private static readonly Logger Logger = new WeR.Infrastructure.Logging.Logger(typeof(AlertAPI), WeRLogicalUnit.Alerts);
        /// <summary>
        /// Holds the three per-alert channel flags that CreatNewAlert passes to
        /// PublishMessageToNotificationsQueue, which copies them into the notification DTO.
        /// </summary>
        private class NotificationSendingTypesPrefrences
        {
            #region CTOR
            public NotificationSendingTypesPrefrences(bool sms, bool email, bool push)
            {
                Sms = sms;
                Email = email;
                Push = push;
            }

            #endregion
            #region Properties
            public bool Sms { get; set; }
            public bool Email { get; set; }
            public bool Push { get; set; }
            #endregion

            #region ToString
            /// <summary>
            /// Builds the log text written by CreatNewAlert; the three parts are appended back to
            /// back, e.g. sms=false, email=true, push=true gives "Send SMS:FalseSend Email:TrueSend
            /// Push:True".
            /// </summary>
            public override string ToString()
            {
                var sb = new StringBuilder();
                sb.AppendFormat("Send SMS:{0}",Sms);
                sb.AppendFormat("Send Email:{0}", Email);
                sb.AppendFormat("Send Push:{0}", Push);
                return sb.ToString();
            }
            #endregion
        }
        #endregion
        /// <summary>
        /// Each dependency is resolved from the container when the instance is built, so the
        /// container must be configured before AlertAPI is constructed.
        /// </summary>
        private readonly IServerMessageBuilder _serverMessageBuilder = IocManager.Instance.Resolve<IServerMessageBuilder>();
        private readonly IServerMessagePayloadFactory _serverMessagePayloadFactory = IocManager.Instance.Resolve<IServerMessagePayloadFactory>();
        private readonly ITimeZoneEventHandler _timeZoneEventHandler = IocManager.Instance.Resolve<ITimeZoneEventHandler>();
        private readonly IUsersHandler _usersHandler = IocManager.Instance.Resolve<IUsersHandler>();
        private readonly IAlertHadlerDataManagerAdl _alertHandlerDataManager = IocManager.Instance.Resolve<IAlertHadlerDataManagerAdl>();
        private readonly IDevicesDataManagerAdl _devicesDataManager = IocManager.Instance.Resolve<IDevicesDataManagerAdl>();
        private readonly IAlertsDal _alertsDal = IocManager.Instance.Resolve<IAlertsDal>();
        private const int END_STS = 3;
        #region CTOR
        public AlertAPI()
        { }
        #endregion

        #region IAlertAPI implementation

        public void alrtTrigger()
        {
        }

        /// <summary>
        /// Triggers the alert - to add to DB, send sms/email/push.
        /// AlertHandlerActor call this method after convert the alert.
        /// </summary>
        /// <param name="iCpId"></param>
        /// <param name="eAlrtGroupType"></param>
        /// <param name="eAlrtSubType"> </param>
        /// <param name="sAlertTxt"></param>
        /// <param name="alertState"></param>
        /// <param name="alerttDateTime"> </param>
        /// <param name="sDeviceLabel"></param>
        /// <param name="iDvRoomId"></param>
        /// <param name="sSvrt"></param>
        /// <param name="sMsgPrm"></param>
        /// <param name="bSendSms"></param>
        /// <param name="bSendMail"></param>
        /// <param name="bSetBypass"></param>
        /// <param name="sAlrtInfo"></param>
        /// <param name="deviceFamily"></param>
        /// <param name="genericParam"></param>
        /// <param name="alertMsg"></param>
        /// <returns>returns discriminated alert.</returns>
        public IAlertMsg CreatNewAlert(int iCpId, eAlertGroupType eAlrtGroupType, E_AlertType eAlrtSubType, string sAlertTxt, int alertState, DateTime alerttDateTime,
                                       string sDeviceLabel = "", int iDvRoomId = 0, string sSvrt = "LVL_LOW", string sMsgPrm = "", bool bSendSms = false,
                                       bool bSendMail = false, bool bSetBypass = false, string sAlrtInfo = "", AlertDeviceFamily deviceFamily = AlertDeviceFamily.OnOff,
                                       string genericParam = "", IAlertMsg alertMsg = null)
        {
            IAlertMsg retValue = default(IAlertMsg);
                // The entry values are logged before any work, so a failing alert can still be
                // traced by panel and device.
                Logger.Debug(string.Format("CreatNewAlert() iCpId={0}, eAlrtSubType={1}, deviceLabel={2}, iDvRoomId={3}, bSetBypass={4}",
                                           iCpId, eAlrtSubType, sDeviceLabel, iDvRoomId, bSetBypass));
                try
                {
                    // A null label throws here, and the catch block below turns that into the
                    // wrapped exception that NACKs the message.
                    sDeviceLabel = sDeviceLabel.Trim();
                    // Get Sub Status id
                    const string alrtGrpPrfx = " AND ([iAlertTypeId] =";
                    // This SQL fragment narrows the session lookup by alert type id; enum
                    // GetHashCode yields the numeric value, written with the invariant culture so
                    // no locale formatting gets in.
                    string alrtGrpSufx;
                    // Sensor alarm, sensor trouble, button and control-panel alerts all share one
                    // session, so their clause lists the three ids SensorAlarm, SensorTrouble and
                    // Button; CtlPanel's own id is not in the list.
                    if (eAlrtGroupType == eAlertGroupType.SensorAlarm || eAlrtGroupType == eAlertGroupType.SensorTrouble || eAlrtGroupType == eAlertGroupType.Button || eAlrtGroupType == eAlertGroupType.CtlPanel)
                    {
                        alrtGrpSufx = alrtGrpPrfx + eAlertGroupType.SensorAlarm.GetHashCode().ToString(CultureInfo.InvariantCulture) +
                                    " OR [iAlertTypeId] =" + eAlertGroupType.SensorTrouble.GetHashCode().ToString(CultureInfo.InvariantCulture) +
                                    " OR [iAlertTypeId] =" + eAlertGroupType.Button.GetHashCode().ToString(CultureInfo.InvariantCulture) + ")";
                    }
                    else
                    {
                        // Any other group gets a clause for its own id only; e.g. a group with
                        // numeric value 7 gives " AND ([iAlertTypeId] =7)".
                        alrtGrpSufx = alrtGrpPrfx + eAlrtGroupType.GetHashCode().ToString(CultureInfo.InvariantCulture) + ")";
                    }

                    string sSesCnd = alrtGrpSufx;
                    // The condition string is "3" followed by the group clause, e.g. "3 AND
                    // ([iAlertTypeId] =7)"; a result of 0 means no matching session was found.
                    int iActSesnID = _alertsDal.GetIdFromActvtAlrtStsTblWithAlrtHndlrIdHasValue(iCpId, "3" + sSesCnd);

                    // With no open session a new handler row is added and its id is used from here
                    // on; control-panel alerts are the exception and keep session id 0.
                    if (iActSesnID == 0 && eAlrtGroupType != eAlertGroupType.CtlPanel)
                    {
                        // If there is no row in ActvAlrtStsTbl with both cpId and iAlrtId then Insert one - INSERT INTO [AlertHandler]
                        iActSesnID = _alertHandlerDataManager.AddToAlrtHndlrTbl(alerttDateTime, sAlertTxt);
                    }
                      
                    // The session id is turned into a string and parsed back inside getSubStsId,
                    // where it is joined with the same type clause.
                    int subStsId = getSubStsId(iCpId, iActSesnID.ToString(CultureInfo.InvariantCulture) ,sSesCnd);

                    if (eAlrtGroupType == eAlertGroupType.Device)
                    {
                        // Only device alerts can turn on the panel's bypass flag, and only when
                        // the caller asks for it.
                        if (bSetBypass)
                        {
                            _alertHandlerDataManager.SetBypassForCpUsrTbl(iCpId, true);
                        }
                        // The device row is linked to the session only for a real device id and
                        // for states below Report; this check uses the state as received, before
                        // AlertStateHandler changes it.
                        if (iDvRoomId != 0 && (alertState < (int)EventState.Report))
                        {
                            _devicesDataManager.UpdateDeviceErrorHndlerId(iCpId, iActSesnID, iDvRoomId);
                        }

                    }

                    ///Translate Alert:
                    /// Give a chance to special events  to translate the alert state to special alert state
                    var alertStateHandlerExtResult = AlertStateHandler(alertMsg, alertState, eAlrtSubType);
                    // The translated state replaces the incoming one for everything after this
                    // point, including the stored row.
                    alertState = (int)alertStateHandlerExtResult.EventState;
                    // A handler can ask for the severity to be blanked, which then empties both
                    // the message text argument and the notification severity.
                    if (alertStateHandlerExtResult.ResetSeverityString)
                    {
                        sSvrt = string.Empty;
                    }

                    string sEvntType = "";
                    string sDrct = "";
                    string sEvntPointer = "";
                    if (eAlrtGroupType == eAlertGroupType.Device)
                    {
                        // For device alerts the event type column holds the device label and the
                        // direction column holds the label of the device found by id.
                        sEvntType = sDeviceLabel;
                        // Devices are filtered by the alert's device family before matching, so a
                        // device id from another family leaves the direction empty.
                        var deviceSearchFilter = new AdlDevicesFilter() { DeviceFamilyTypes = new List<int>() { (int)deviceFamily } };
                        var filteredDevices = _devicesDataManager.GetDevices(string.Empty, iCpId, deviceSearchFilter);
                        var device = filteredDevices.FirstOrDefault(o => o.DeviceId == iDvRoomId);
                        sDrct = device != null ? device.Label : string.Empty; //This is changed from where previously fetched from our DB -- now we map against sent id
                        if (eAlrtSubType == E_AlertType.E_ALRT_TYPE_FILE_DOWNLOAD)
                        {
                            // The ADL key is parsed as a FileDownloadResultCode name and stored as
                            // its numeric value; a name that is not in the enum makes Enum.Parse
                            // throw, which rethrows through the catch below.
                            sEvntPointer = ResourceHelper.Instance.ExtractKeyFromADLString(genericParam);
                            sEvntPointer = ((int)System.Enum.Parse(typeof(FileDownloadResultCode), sEvntPointer)).ToString();
                        }
                    }
                    else if (eAlrtGroupType == eAlertGroupType.SensorAlarm || eAlrtGroupType == eAlertGroupType.SensorTrouble ||
                             eAlrtGroupType == eAlertGroupType.Button)
                    {
                        // Sensor and button alerts store the severity in the direction column
                        // instead of a device label.
                        sEvntType = sDeviceLabel;
                        sDrct = sSvrt;
                    }
                    //Special for RESOURCE - hack
                    if (eAlrtSubType == E_AlertType.E_ALRT_TYPE_RESOURCE)
                    {
                        // Voice panic alerts carry the confidence level as the event pointer; this
                        // reads alertMsg and its SpecificEvent without a null check.
                        sEvntPointer = ((alertMsg.SpecificEvent as IEHCP_VOICE_PANIC_ALARM).VoicePanicAlarm.ConfidenceLevel).ToString();
                    }
                    else if (eAlrtSubType == E_AlertType.E_ALRT_TYPE_PID_IDENTIFICATION)
                    {
                        // The event pointer holds the text form of the release information event.
                        sEvntPointer = (alertMsg.SpecificEvent as IEHCP_EVENT_RELEASE_INFORMATION).ToString();
                    }
                    else if (eAlrtSubType == E_AlertType.E_ALRT_TYPE_TIMEZONE_UPDATED || eAlrtSubType == E_AlertType.E_ALRT_TYPE_GMT_OFFSET_CHANGED)
                    {
                        var alert = alertMsg.SpecificEvent as IEHCP_EVENT_TIME_ZONE_CHANGED;
                        // NewTimeZoneId can be null; in that case the pointer stays empty and the
                        // notification parameter set below is empty too.
                        if (alert.NewTimeZoneId != null)
                        {
                            sEvntPointer = ((int) alert.NewTimeZoneId).ToString();
                        }
                    }
                    string sSmsMsg;
                    // Channel fault events fill three extra placeholders in the localized text:
                    // channel, reason and time since failure.
                    if (alertMsg?.SpecificEvent is IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT)
                    {
                        var specEvent = alertMsg.SpecificEvent as IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT;
                        sSmsMsg =
                            sAlertTxt.ToADLStr(sDeviceLabel, sSvrt, specEvent.Channel.ToString(),
                             specEvent.Reason.ToString(), specEvent.TimeSinceFailure.ToString());
                    }
                    else if (alertMsg?.SpecificEvent is IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT_RESTORE)
                    {
                        // Fault restore events use the same three placeholders as a fault, so both
                        // texts take the same argument order.
                        var specEvent = alertMsg.SpecificEvent as IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT_RESTORE;
                        sSmsMsg =
                            sAlertTxt.ToADLStr(sDeviceLabel, sSvrt, specEvent.Channel.ToString(),
                             specEvent.Reason.ToString(), specEvent.TimeSinceFailure.ToString());
                    }
                    else if (alertMsg?.SpecificEvent is IEHCP_EVENT_RELEASE_INFORMATION)
                    {
                        // Stays empty unless the device is an RFD host or a VPD, so other device
                        // types get an empty value for that placeholder.
                        var galilType = string.Empty;
                        var releaseInformation = alertMsg.SpecificEvent as IEHCP_EVENT_RELEASE_INFORMATION;
                        if (releaseInformation.deviceType == DEVICE_TYPE.RFD_HOST)
                        {
                            // Attribute 647 reports the sensor version and any other attribute
                            // reports the host version, which picks the localized label.
                            galilType = releaseInformation.AttributeType == 647
                                ? "RELEASE_INFORMATION_RFDRadarSensor".ToADLStr()
                                    //PID 647 sends back the sensors version - non PID647 send host version.
                                : "RELEASE_INFORMATION_RFDHost".ToADLStr();
                        }
                        if (releaseInformation.deviceType == DEVICE_TYPE.VPD)
                        {
                            // Same 647 rule as above, choosing between the NXP and TI labels for
                            // VPD devices.
                            galilType = releaseInformation.AttributeType == 647
                                ? "RELEASE_INFORMATION_VPD_NXP".ToADLStr()
                                    //PID 647 sends back the sensors version - non PID647 send host version.
                                : "RELEASE_INFORMATION_VPD_TI".ToADLStr();
                        }


                        // The release text and the chosen label fill the two placeholders after
                        // label and severity.
                        sSmsMsg = sAlertTxt.ToADLStr(sDeviceLabel, sSvrt, ((IEHCP_EVENT_RELEASE_INFORMATION)alertMsg.SpecificEvent).ToString(), galilType);
                    }
                    else
                    {
                        // Every other alert fills only the label, severity and generic parameter
                        // placeholders.
                        sSmsMsg = sAlertTxt.ToADLStr(sDeviceLabel, sSvrt, genericParam);
                    }
                    // Holds the value returned by AddNewAlert, which is later passed on as the
                    // database alert id; both branches below overwrite the -1.
                    int intRelaventRuleID = -1;
                    if (alertMsg != null)
                    {
                        // Only rules alerts and signal-duration-exceeded events carry a rule id;
                        // for any other event it stays 0.
                        int ruleID = 0;
                        if (alertMsg.SpecificEvent is IEHCP_EVENT_RULES_ALERT)
                        {
                            ruleID = ((IEHCP_EVENT_RULES_ALERT)alertMsg.SpecificEvent).RuleId;
                        }
                        if (alertMsg.SpecificEvent is IEHCP_EVENT_SIGNAL_DURATION_LIMITATION_EXCEEDED)
                        {
                            ruleID = ((IEHCP_EVENT_SIGNAL_DURATION_LIMITATION_EXCEEDED)alertMsg.SpecificEvent).RuleId;
                        }
                        // With a message present, the event kind, the four timestamps, the raw id,
                        // the attributes and the device type all come from the message itself.
                        intRelaventRuleID = this.InsertActvtAlrtStsTbl(iCpId, eAlrtGroupType, alertState, alerttDateTime, sAlrtInfo, sSmsMsg, iActSesnID, subStsId,
                               sEvntType, sDrct, sEvntPointer, alertMsg.SpecificEvent?.ehcpEvent, alertMsg.PanelUtcTime, alertMsg.PanelTime,
                               alertMsg.ServerTime, alertMsg.ServerUtcTime, alertMsg.AlertRawId, eAlrtSubType, ruleID, alertMsg.AlertAttributes, alertMsg.DeviceType);

                    }
                    else
                    {
                        // Without a message, the four timestamps are computed from the panel's
                        // time zone, the event kind is fixed to ALERT and the raw id is
                        // Guid.Empty.
                        var timeZoneInfo = this._timeZoneEventHandler.HandleEventTimeZone(iCpId);

                        intRelaventRuleID = this.InsertActvtAlrtStsTbl(iCpId, eAlrtGroupType, alertState, alerttDateTime, sAlrtInfo, sSmsMsg, iActSesnID, subStsId,
                                          sEvntType, sDrct, sEvntPointer, EHCP_EVENT.ALERT, timeZoneInfo.PanelUtcTime, timeZoneInfo.PanelTime, timeZoneInfo.ServerTime, timeZoneInfo.ServerUtcTime,
                                          Guid.Empty, eAlrtSubType);
                    }
                    //No Need To Handle Trouble 
                    switch (eAlrtSubType)
                    {
                        // For these sensor and fob trouble types the notification parameter is
                        // replaced by the raw alert text, whatever the caller passed.
                        case E_AlertType.E_ALRT_TYPE_FLOOD_SICENCE://Flood Sensor with trouble 
                        case E_AlertType.E_ALRT_TYPE_HEAT_SICENCE://Heat Sensor with trouble 
                        case E_AlertType.E_ALRT_TYPE_MOTION_SICENCE://Motion Sensor with trouble 
                        case E_AlertType.E_ALRT_TYPE_NO_ACTION_SICENCE://No Action Sensor with trouble 
                        case E_AlertType.E_ALRT_TYPE_WANDERING_SICENCE://Wandering Sensor with trouble 
                        case E_AlertType.E_ALRT_TYPE_DOOR_SICENCE://Door Sensor with trouble 
                        case E_AlertType.E_ALRT_TYPE_MEDICAL_SICENCE://Medical Sensor with trouble 
                        case E_AlertType.E_ALRT_TYPE_INTRUSION_SICENCE://Intrusion Sensor with trouble 
                        case E_AlertType.E_ALRT_TYPE_FOB://Key Fob with trouble 
                            sMsgPrm = sAlertTxt;
                            break;
                        // These types send the event pointer worked out above (confidence level or
                        // time zone id) as the notification parameter.
                        case E_AlertType.E_ALRT_TYPE_RESOURCE://Voice Panic Alert alert
                        case E_AlertType.E_ALRT_TYPE_TIMEZONE_UPDATED:
                        case E_AlertType.E_ALRT_TYPE_GMT_OFFSET_CHANGED:
                            sMsgPrm = sEvntPointer;
                            break;
                    }
                    // Push is always requested; SMS and email follow the caller's flags.
                    var notificationSendingTypesPrefrences = new NotificationSendingTypesPrefrences(bSendSms, bSendMail, true);
                    Logger.Info(string.Format("CreatNewAlert() {0}", notificationSendingTypesPrefrences));
                    // Publishing runs after the row is stored, so the notification carries the new
                    // database id.
                    this.PublishMessageToNotificationsQueue(iCpId, eAlrtGroupType, eAlrtSubType, alerttDateTime, sSvrt, sMsgPrm, notificationSendingTypesPrefrences, sDeviceLabel, intRelaventRuleID, alertMsg);
                    // The caller gets back the same message object it passed in, or null when none
                    // was given.
                    retValue = alertMsg;
                }
                catch (Exception ex)
                {
                    // The error is logged with the panel and label before it is rethrown.
                    Logger.Error(ex, "CreatNewAlert", string.Format("CreatNewAlert() Exception!!! {0} creating alert for CpId={1} deviceLabel={2}", ex.Message, iCpId, sDeviceLabel), ex);
                    // INORDER TO NOT ACK THE EVENT WE MUST NOT CATCH THE EXCEPTION!
                    throw new Exception("Bubble Up exception to generate NACK to RMQ - CreatNewAlert " + ex.Message, ex);
                }
  
            return retValue;
        }

        /// <summary>
        /// Give a chance to special events to handle there state change
        /// </summary>
        /// <param name="alertMsg"></param>
        /// <param name="alertState"></param>
        /// <param name="eAlrtSubType"></param>
        /// <returns></returns>
        private AlertStateHandlerExtResult AlertStateHandler(IAlertMsg alertMsg, int alertState, E_AlertType eAlrtSubType)
        {
            // Every registered IAlertStateHandler is resolved, and the first one whose ShouldRun
            // accepts the message decides the state.
            var retVal = default(AlertStateHandlerExtResult);

                // With no message or no specific event, no handler is asked at all.
                var alertStateHandler = alertMsg != null && alertMsg.SpecificEvent != null
                              ? IocManager.Instance.ResolveAll<IAlertStateHandler>().FirstOrDefault(o => o.ShouldRun(alertMsg))
                              : null;

                // If no handler matches, the incoming state is wrapped as is, with the severity
                // left alone.
                retVal = alertStateHandler != null
                       ? alertStateHandler.HandleEventState(alertMsg, eAlrtSubType)
                       : AlertStateHandlerExtResult.GetNewInstace((EventState)alertState);

            return retVal;
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// InsertActvtAlrtStsTbl
        /// </summary>
        /// <param name="iCpId"></param>
        /// <param name="eAlrtGroupType"> </param>
        /// <param name="alertState"> </param>
        /// <param name="alerttDateTime"></param>
        /// <param name="sAlrtInfo"></param>
        /// <param name="alertMessage"></param>
        /// <param name="alertId"></param>
        /// <param name="subStsId"></param>
        /// <param name="sPrm1"></param>
        /// <param name="sPrm2"></param>
        /// <param name="sPrm3"></param>
        /// <param name="ehcpEvent"></param>
        /// <param name="panelUtcTime"></param>
        /// <param name="panelTime"></param>
        /// <param name="serverTime"></param>
        /// <param name="serverUtcTime"></param>
        /// <param name="alertRawId"></param>
        /// <param name="eAlrtSubType"></param>
        /// <returns></returns>
        private int InsertActvtAlrtStsTbl(int iCpId, eAlertGroupType eAlrtGroupType, int alertState, DateTime alerttDateTime, string sAlrtInfo,
                                          string alertMessage, int alertId, int subStsId, string sPrm1, string sPrm2, string sPrm3, EHCP_EVENT? ehcpEvent, DateTime panelUtcTime, DateTime panelTime,
                                          DateTime serverTime, DateTime serverUtcTime, Guid alertRawId, E_AlertType eAlrtSubType, int ruleId = 0,
                                          IAlertAttributeCollection alertAttributeCollection = null, DEVICE_TYPE? baseDeviceType = null)
        {
            // Passes every argument straight to AddNewAlert and returns its result, which
            // CreatNewAlert uses as the alert's database id.
            var retVal = 0;

            retVal = this._alertsDal.AddNewAlert(iCpId, eAlrtGroupType, alertState, alerttDateTime, sAlrtInfo, alertMessage, alertId, subStsId,
                                sPrm1, sPrm2, sPrm3, ehcpEvent, panelUtcTime, panelTime, serverTime, serverUtcTime, alertRawId, eAlrtSubType, ruleId, alertAttributeCollection, baseDeviceType);

            return retVal;
        }

        private void SendEmailMsg(string cpId, E_AlertType eAlrtCnfigType, E_AlertType eAlertType, DateTime dDt, string severity, string parameter,
                                  string deviceLabel, IAlertMsg alertMsg = null)
        {
            // Alerts of unknown type are logged and skipped, with no email sent.
            if (eAlertType == E_AlertType.AlertUnknown)
            {
                Logger.Warn("SendEmailMsg() WARNING! Ignore message " + eAlertType.ToString() + " for cpId=" + cpId + " deviceLabel=" + deviceLabel);
                return;
            }

            // The email object is built outside the try so that the finally block can dispose it.
            var email = new EmailCls();
            try
            {
                // The handler is attached before sending so that running out of retries publishes
                // a failure alert through notif_ErrorRetriesCompleted.
                email.RetriesCompleted += notif_ErrorRetriesCompleted;
                email.FillAdresses(cpId, eAlrtCnfigType, alertMsg);
                email.SetParameters(cpId, eAlertType, dDt, severity, parameter, deviceLabel);
                // A non-zero send result is only logged; exceptions are logged too and never reach
                // the caller.
                int sendResult = email.send(alertMsg);
                if (sendResult != 0)
                {
                    Logger.Info("Error " + sendResult.ToString() + "sending email");
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error sending email: " + ex.Message);
            }
            finally
            {
                if (email != null)
                {
                    ((IDisposable)email).Dispose();
                }
            }
        }

        /// <summary>
        /// Serves as the failure handler for both email and SMS senders and turns a failed delivery
        /// into a new alert for the same panel.
        /// </summary>
        private void notif_ErrorRetriesCompleted(object sender, RetriesCompletedEventArgs e)
        {
            // The sender must derive from MessageBase; its CpId must be numeric text, or int.Parse
            // throws inside the event handler.
            var message = (MessageBase)sender;
            string failedTarget = "";
            string alertText = "";
            if (message is EmailCls)
            {
                // For email the failed object is a MailMessage and its recipient list becomes the
                // reported target; for SMS the failed object's text form is used.
                failedTarget = ((MailMessage)e.objectFailed).To.ToString();
                alertText = "RETRIES_FAILED_EMAIL";
            }
            else
            {
                failedTarget = e.objectFailed.ToString();
                alertText = "RETRIES_FAILED_SMS";
            }
            PublishError(int.Parse(message.CpId), E_AlertType.E_ALRT_TYPE_NOTIFICATION_RETRIES_FAILED, alertText, failedTarget);
        }

        private void PublishError(int panelId, E_AlertType alertType, string alertText, string data)
        {
            // The publisher proxy is obtained before the try so the finally block can always
            // dispose it.
            var publisher = ServiceBrokerCache.Instance.GetPublisherProxy("AlertHandlerRePost");
            try
            {
                // The payload copies the shape of an incoming alert: Device group, state 0, label
                // "ControlPanel", with the failed target carried in the severity field.
                var payload = _serverMessagePayloadFactory.Build<IAlertServerMessagePayload>();
                var timeInfo = _timeZoneEventHandler.HandleEventTimeZone(panelId);
                payload.iCpId = panelId;
                payload.eAlrtGroupType = (int)eAlertGroupType.Device;
                payload.eAlrtSubType = (int)alertType;
                payload.sAlertTxt = alertText;
                payload.iAlertState = 0;
                // Local server time is used for the alert time, while the four panel and server
                // times come from the panel's time zone.
                payload.dAlrtDt = DateTime.Now;
                payload.sDeviceLabel = "ControlPanel";
                payload.iDvRoomId = 0;
                payload.sSvrt = data;
                payload.sMsgPrm = "";
                // SMS and email are turned off so that a delivery failure does not trigger another
                // SMS or email.
                payload.bSendSms = false;
                payload.bSendMail = false;
                payload.bSetBypass = false;
                payload.PanelTime = timeInfo.PanelTime;
                payload.PanelUtcTime = timeInfo.PanelUtcTime;
                payload.ServerTime = timeInfo.ServerTime;
                payload.ServerUtcTime = timeInfo.ServerUtcTime;
                var serverMessage = _serverMessageBuilder.Build(payload);
                // Result blocks until the publish finishes, so a publish error surfaces here
                // before the proxy is disposed.
                var trackingToken = publisher.Publish(serverMessage).Result;
            }
            finally
            {
                if (publisher != null)
                {
                    publisher.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the sender's status code, or 0 when the type is unknown or when an exception was
        /// caught and logged.
        /// </summary>
        private int SendSmsMsg(string sCpId, E_AlertType eAlrtCnfigType, E_AlertType sType, DateTime dDt, string sSeverity, string Parameter,
                               string sDeviceLabel, IAlertMsg alertMsg = null)
        {
            int smsStatus = 0;
            if (sType == E_AlertType.AlertUnknown)
            {
                Logger.Warn(string.Format("SendSmsMsg() ERROR!! sending alert with Unknown type!. cpId={0}, parameter={1}, deviceLabel={2}", sCpId, Parameter, sDeviceLabel));
                return smsStatus;
            }

            var sms = new SmsCls();
            try
            {
                sms.SetParameters(sCpId, sType, dDt, sSeverity, Parameter, sDeviceLabel);
                // The failure handler is attached after the parameters are set but before Send, so
                // a failure during this send is reported.
                sms.SmsFailed += notif_ErrorRetriesCompleted;
                smsStatus = sms.Send(sCpId, eAlrtCnfigType, alertMsg);
                if (smsStatus != 0)
                {
                    Logger.Info("Sms status: " + smsStatus.ToString());
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "SendSmsMsg");
            }
            finally
            {
                if (sms != null)
                {
                    ((IDisposable)sms).Dispose();
                }
            }
            return smsStatus;
        }

        /// <summary>
        /// Publish a message to notifications queue for later handling
        /// - email, SMS and/or push notifications
        /// </summary>
        /// <param name="cpId"></param>
        /// <param name="eAlrtGroupType"> </param>
        /// <param name="eAlrtType"></param>
        /// <param name="dDt"></param>
        /// <param name="sSeverity"></param>
        /// <param name="parameter"></param>
        /// <param name="sendingTypesPrefrences"></param>
        /// <param name="sDeviceLabel"> </param>
        /// <param name="alertIdDb"></param>
        /// <param name="alertMsg"> </param>
        private void PublishMessageToNotificationsQueue(int cpId, eAlertGroupType eAlrtGroupType, E_AlertType eAlrtType, DateTime dDt,
                                                     string sSeverity, string parameter, NotificationSendingTypesPrefrences sendingTypesPrefrences,
                                                        string sDeviceLabel, int alertIdDb, IAlertMsg alertMsg)
        {
                // Make sure there is an on-duty user connected to the cpId
                if (_usersHandler.GetUsersForAccount(string.Empty, cpId, new List<AdlUserRolesEnum>() { AdlUserRolesEnum.SysODuty }).Any())
                {
                    // This DTO holds everything a notification handler needs, including the
                    // database id returned by the insert.
                    var notification = new NotificationMessageDto()
                        {
                            CpId = cpId,
                            AlrtGroupType = eAlrtGroupType,
                            AlrtSubType = eAlrtType,
                            AlrtDateTime = dDt,
                            DeviceLabel = sDeviceLabel,
                            Severity = sSeverity,
                            GenericParam = parameter,
                            AlertIdDb = alertIdDb,
                            PushNotification = sendingTypesPrefrences.Push,
                            EmailNotification = sendingTypesPrefrences.Email,
                            SmsNotification = sendingTypesPrefrences.Sms,
                            AlertMsg = alertMsg
                        };

                    // Each registered handler decides for itself whether this alert concerns it; a
                    // handler that returns null is skipped.
                    foreach (var notificationMessageExtentions in IocManager.Instance.ResolveAll<INotificationMessageHandler>())
                    {
                        var payload = notificationMessageExtentions.BuildNotificationMessagePayload(notification);
                        if (payload != null)
                        {
                            // Send message to MQ for NotificationHandler usage only
                            var serverMessage = this._serverMessageBuilder.Build(payload);
                            // A new publisher proxy is taken and disposed for each payload, and
                            // Result waits for each publish in turn.
                            using (var publisher = ServiceBrokerCache.Instance.GetPublisherProxy("AlertHandlerNotifications"))
                            {
                                var trackingToken = publisher.Publish(serverMessage).Result;
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// Returns the highest sub-status group id for the session, with the type clause appended
        /// to the session id, e.g. "42 AND ([iAlertTypeId] =7)".
        /// </summary>
        private int getSubStsId(int panelid, string sActvSesn, string sSesCnd)
        {
            int retVal = default(int);

                int dvCde;
                // The caller formats an int with the invariant culture, so this parse succeeds in
                // that call and the 0 result applies only to non-numeric text.
                if (int.TryParse(sActvSesn, out dvCde))
                {
                    retVal = this._alertHandlerDataManager.UpdateActvtAlrtStsTblAndGetMaxSubStsGrpId(panelid, string.Format("{0}{1}", dvCde, sSesCnd));
                }
                else
                {
                    retVal = 0;
                }


            return retVal;
        }

        #endregion
    }
}
