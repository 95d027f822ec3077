/*
 * Turns one decoded panel event into at most one stored alert, plus out-of-home bookkeeping or a
 * background database write for some event codes. ProcessAlert switches on the event code and
 * routes to one of four handlers: technical, acute, activity or security. Most handlers first look
 * up the resident's alert preferences by panel account, then choose a device label, call
 * IAlertAPI.CreatNewAlert and set AlertAdded on the message. ParserToAlertHandlerID and the two
 * preference lookups turn event codes and alert subtypes into the stored alert type and the
 * preference flag that gates each handler. Normal-group activity alerts also compute an activity
 * report, attach its translated form to the event and log it as an HTML table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WeR.Infrastructure.Entites.ADL;
using WeR.Infrastructure.Entites.User;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Exceptions;
using WeR.Infrastructure.Graph;
using WeR.Infrastructure.Helpers.Mail;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Alerts;
using WeR.Infrastructure.Interfaces.ApiCommands;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Helpers;
using WeR.Infrastructure.Interfaces.Log;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Reports;
using WeR.Infrastructure.JsonEntities;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.Localization;
using ADLResources;

namespace BL.Notifications.AlertMessageConsumer
{
    using WeR.Infrastructure.Enums.Adl;
    using WeR.Infrastructure.Graph;
    using WeR.Infrastructure.Interfaces.Api;
    using WeR.Infrastructure.Interfaces.Events;

    /// <summary>
    /// Instances hold only injected collaborators. The converter, the label mapper and the logger
    /// are static and shared by every instance.
    /// </summary>
    public class AlertProcessingHandler : IAlertProcessingHandler
    {
        /// <summary>
        /// Records the start and end of out-of-home periods and decides whether the panel's
        /// out-of-home timer must be configured.
        /// </summary>
        private readonly IOutOfHomeHanlder _outOfHomeBl;
        /// <summary>
        /// Used for panel status logs, the configured out-of-home duration and the lookup from
        /// panel id to panel account.
        /// </summary>
        private readonly IPanelsDataManagerAdl _panelsDataManagerAdl;
        /// <summary>
        /// Sends the out-of-home configuration command to a panel in ConfigOutOfHome.
        /// </summary>
        private readonly IFacadeCommandsExecutor _facadeCommandsExecutor;
        /// <summary>
        /// Gives device labels for acute and security alerts. HandleActvtAlarm resolves its own
        /// IDeviceLabelManager from IocManager instead of using this field.
        /// </summary>
        private readonly IDeviceLabelManager _deviceLabelManager;
        /// <summary>
        /// Source of the resident's AlertPreferencesSettings, looked up by panel account.
        /// </summary>
        private readonly IADLUserDataAccess _userDataAccess;
        /// <summary>
        /// Looks up devices by panel, device family and number to build labels, and stores device
        /// status lists.
        /// </summary>
        private readonly IDevicesDataManagerAdl _devicesDataManager;
        /// <summary>
        /// Every alert produced by this class ends in a CreatNewAlert call on this API.
        /// </summary>
        private readonly IAlertAPI _alertApi;

        /// <summary>
        /// Static and shared by all instances. It writes under the InstantAlerts logical unit,
        /// including the HTML diagnostic block for normal-group activity alerts.
        /// </summary>
        private static readonly Logger Logger = new Logger(typeof(AdlActivityEhcpEventsMessageTextConvertor), WeRLogicalUnit.InstantAlerts);
        /// <summary>
        /// Builds the localized message text for activity, motion and climate events before they
        /// reach HandleActvtAlarm or HandleAcuteAlarm.
        /// </summary>
        private static readonly AdlActivityEhcpEventsMessageTextConvertor AdlActivityEhcpEventsMessageTextConvertor = new AdlActivityEhcpEventsMessageTextConvertor();
        /// <summary>
        /// Maps the file type of a download-failed event to the resource tokens used as that
        /// alert's device label.
        /// </summary>
        private static readonly DeviceLabelMapper DeviceLabelMapper = new DeviceLabelMapper();

        /// <summary>
        /// Stores the injected collaborators as given, with no null checks. A null dependency only
        /// shows up when the branch that uses it runs.
        /// </summary>
        public AlertProcessingHandler(IOutOfHomeHanlder outOfHomeBl, IPanelsDataManagerAdl panelsDataManagerAdl, IFacadeCommandsExecutor facadeCommandsExecutor, IDeviceLabelManager deviceLabelManager, IADLUserDataAccess userDataAccess, IDevicesDataManagerAdl devicesDataManager, IAlertAPI alertApi)
        {
            _outOfHomeBl = outOfHomeBl;
            _panelsDataManagerAdl = panelsDataManagerAdl;
            _facadeCommandsExecutor = facadeCommandsExecutor;
            _deviceLabelManager = deviceLabelManager;
            _userDataAccess = userDataAccess;
            _devicesDataManager = devicesDataManager;
            _alertApi = alertApi;
        }

        /// <summary>
        /// Routes one panel event by its EHCP_EVENT code. It returns true only for EHCP_KEEP_ALIVE
        /// and false for every other code, including codes that no case matches, which are ignored
        /// without any action. The return value does not say whether an alert was created; the
        /// AlertAdded flag on alertMsg does. alertTime is stamped on the alert, iCpId is the panel
        /// id, and message is read only by the normal-group activity log.
        /// </summary>
        public bool ProcessAlert(IAlertMsg alertMsg, DateTime alertTime, int iCpId, string message)
        {
            // baseMessage is the same reference as alertMsg, and both names are used for it below.
            var baseMessage = alertMsg;
            switch (baseMessage.SpecificEvent.ehcpEvent)
            {
                // The panel notification becomes an acute HighSeverity alert.
                // IsAlertPrefExitForAlertType has no case for HighSeverity, so the sos preference
                // gates it through the default branch.
                case EHCP_EVENT.ADL_CP_NOTIFACTION:
                    HandleAcuteAlarm(alertMsg, E_AlertType.HighSeverity, E_AlertType.HighSeverity.ToString(), alertTime, iCpId, baseMessage.DeviceType, deviceId: baseMessage.SpecificEvent.deviceNumber);
                    break;

                // Activity cases forward message. HandleActvtAlarm gates this event code on
                // abnormalActivity, the default in IsAlertPrefExistForLogicalEvent, because the
                // code has no case of its own there.
                case EHCP_EVENT.ADL_NOMOTION_FUNCTION:
                    HandleActvtAlarm(alertMsg, E_AlertType.NoMovementGrpAlert, E_AlertType.NoMovementGrpAlert.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType, message);
                    break;

                case EHCP_EVENT.EHCP_OOO_CANCEL_CODE_PRESSED:
                    HandleActvtAlarm(alertMsg, E_AlertType.OOORetriggeredFalseNormalGrpAlert, E_AlertType.OOORetriggeredFalseNormalGrpAlert.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType, message);
                    break;

                // Trouble reports request SMS and mail. In HandleTechnicalAlarm the system,
                // sensor-tripped and sensor-tamper reports get alert level 3 instead of 0.
                case EHCP_EVENT.EHCP_SYSTEM_TROUBLE_REPORT:
                    HandleTechnicalAlarm(alertMsg, E_AlertType.SystemTrouble.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType, shouldSendSms: true, shouldSendMail: true);
                    break;

                // The event's own string form travels as genericParam, so the stored alert carries
                // the event details.
                case EHCP_EVENT.EHCP_SENSOR_TRIPPED_TROUBLE_REPORT:
                    HandleTechnicalAlarm(alertMsg, E_AlertType.SensorTrippedTrouble.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType, genericParam: baseMessage.SpecificEvent.ToString(), shouldSendSms: true, shouldSendMail: true);
                    break;

                case EHCP_EVENT.EHCP_SENSOR_TAMPER_TROUBLE_REPORT:
                    HandleTechnicalAlarm(alertMsg, E_AlertType.SensorTamperTrouble.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType, genericParam: baseMessage.SpecificEvent.ToString(), shouldSendSms: true, shouldSendMail: true);
                    break;

                case EHCP_EVENT.EHCP_PSTN_TROUBLE_REPORT:
                    HandleTechnicalAlarm(alertMsg, E_AlertType.PSTN.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType, shouldSendSms: true, shouldSendMail: true);
                    break;

                case EHCP_EVENT.EHCP_SIM_CARD_TROUBLE_REPORT:
                    HandleTechnicalAlarm(alertMsg, E_AlertType.SimCardAlarm.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType, shouldSendSms: true, shouldSendMail: true);
                    break;

                // PSTN and SIM restore events take the same technical path as the trouble reports,
                // each with its own alert type, but their level stays 0.
                case EHCP_EVENT.EHCP_PSTN_OK:
                    HandleTechnicalAlarm(alertMsg, E_AlertType.PSTNOk.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType, shouldSendSms: true, shouldSendMail: true);
                    break;

                case EHCP_EVENT.EHCP_SIM_CARD_OK:
                    HandleTechnicalAlarm(alertMsg, E_AlertType.SimCardOk.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType, shouldSendSms: true, shouldSendMail: true);
                    break;

                // A door-sensor open event is an activity alarm. Its event code has no case in
                // IsAlertPrefExistForLogicalEvent, so the abnormalActivity preference gates it.
                case EHCP_EVENT.EHCP_DOORSENSOR_OPEN:
                    HandleActvtAlarm(alertMsg, E_AlertType.DoorOpen, E_AlertType.DoorOpen.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType, message);
                    break;

                // Each vacancy threshold has its own alert type, but all of them fall to the sos
                // preference through the default branch of IsAlertPrefExitForAlertType.
                case EHCP_EVENT.EHCP_EXCEEDED_CONFIGURED_3_MINUTE_VACANCY:
                    HandleAcuteAlarm(alertMsg, E_AlertType.MinuteVacancy, E_AlertType.MinuteVacancy.ToString(), alertTime, iCpId, baseMessage.DeviceType, deviceId: baseMessage.SpecificEvent.deviceNumber);
                    break;
                case EHCP_EVENT.EHCP_EXCEEDED_CONFIGURED_5_MINUTE_VACANCY:
                    HandleAcuteAlarm(alertMsg, E_AlertType.MinuteVacancy5, E_AlertType.MinuteVacancy5.ToString(), alertTime, iCpId, baseMessage.DeviceType, deviceId: baseMessage.SpecificEvent.deviceNumber);
                    break;
                case EHCP_EVENT.EHCP_EXCEEDED_CONFIGURED_30_MINUTE_VACANCY:
                    HandleAcuteAlarm(alertMsg, E_AlertType.MinuteVacancy30, E_AlertType.MinuteVacancy30.ToString(), alertTime, iCpId, baseMessage.DeviceType, deviceId: baseMessage.SpecificEvent.deviceNumber);
                    break;
                case EHCP_EVENT.EHCP_EXCEEDED_CONFIGURED_60_MINUTE_VACANCY:
                    HandleAcuteAlarm(alertMsg, E_AlertType.MinuteVacancy60, E_AlertType.MinuteVacancy60.ToString(), alertTime, iCpId, baseMessage.DeviceType, deviceId: baseMessage.SpecificEvent.deviceNumber);
                    break;
                case EHCP_EVENT.EHCP_EXCEEDED_CONFIGURED_120_MINUTE_VACANCY:
                    HandleAcuteAlarm(alertMsg, E_AlertType.MinuteVacancy120, E_AlertType.MinuteVacancy120.ToString(), alertTime, iCpId, baseMessage.DeviceType, deviceId: baseMessage.SpecificEvent.deviceNumber);
                    break;
                // Emergency button events are acute alerts gated by the sos preference. Only the
                // medical emergency case also passes the event string as genericParam.
                case EHCP_EVENT.EHCP_IAS_E_CALL_BUTTON_PRESSED:
                    HandleAcuteAlarm(alertMsg, E_AlertType.Emergency, E_AlertType.Emergency.ToString(), alertTime, iCpId, baseMessage.DeviceType, deviceId: baseMessage.SpecificEvent.deviceNumber);
                    break;
                case EHCP_EVENT.EHCP_EMERGENCY_NUMBER_UNDIALABLE:
                    HandleAcuteAlarm(alertMsg, E_AlertType.EmergUndialablNo, E_AlertType.EmergUndialablNo.ToString(), alertTime, iCpId, baseMessage.DeviceType, deviceId: baseMessage.SpecificEvent.deviceNumber);
                    break;
                case EHCP_EVENT.EHCP_NON_MEDICAL_EMERGENCY_BUTTON_PRESSED:
                    HandleAcuteAlarm(alertMsg, E_AlertType.NonMedEmerg, E_AlertType.NonMedEmerg.ToString(), alertTime, iCpId, baseMessage.DeviceType, deviceId: baseMessage.SpecificEvent.deviceNumber);
                    break;
                case EHCP_EVENT.EHCP_MEDICAL_EMERGENCY_BUTTON_PRESSED:
                    HandleAcuteAlarm(alertMsg, E_AlertType.MedEmerg, E_AlertType.MedEmerg.ToString(), alertTime, iCpId, baseMessage.DeviceType, baseMessage.SpecificEvent.ToString(), baseMessage.SpecificEvent.deviceNumber);
                    break;
                case EHCP_EVENT.EHCP_FALL_DOWN_ALARM_EVENT_REPORTED:
                    HandleAcuteAlarm(alertMsg, E_AlertType.FallAlarm, E_AlertType.FallAlarm.ToString(), alertTime, iCpId, baseMessage.DeviceType, deviceId: baseMessage.SpecificEvent.deviceNumber);
                    break;
                // FenceAlarm has no case in IsAlertPrefExitForAlertType, so the sos preference
                // gates it as well.
                case EHCP_EVENT.EHCP_FENCE_ALARM:
                    HandleAcuteAlarm(alertMsg, E_AlertType.FenceAlarm, E_AlertType.FenceAlarm.ToString(), alertTime, iCpId, baseMessage.DeviceType, deviceId: baseMessage.SpecificEvent.deviceNumber);
                    break;

                // These mobile communicator events take their alert type name from
                // ParserToAlertHandlerID. Unlike most technical cases they send neither SMS nor
                // mail, because both flags keep their false defaults.
                case EHCP_EVENT.EHCP_MOBILE_COMMUNICATOR_BATTERY_LOW:
                case EHCP_EVENT.EHCP_MOBILE_PHONE_NUMBER_PROVISIONING_INFORMATION:
                case EHCP_EVENT.EHCP_MOBILE_WIFI_COVERAGE_STATUS:
                case EHCP_EVENT.EHCP_MOBILE_COMMUNICATOR_BATTERY_OK:
                    HandleTechnicalAlarm(alertMsg, ParserToAlertHandlerID(alertMsg).ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType);
                    break;

                // Motion events get converter-built text where other cases pass a type name.
                // HandleActvtAlarm gates them on the doorOpen preference, which it chooses by
                // event code.
                case EHCP_EVENT.ADL_MOTION_ON:
                    string messageContent = AdlActivityEhcpEventsMessageTextConvertor.GetAdlActivityEhcpEventsMessageText(alertMsg, iCpId);
                    HandleActvtAlarm(alertMsg, E_AlertType.FridgeMotion, messageContent, alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType);
                    break;
                case EHCP_EVENT.EHCP_ROOM_MOTION_ON:
                    messageContent = AdlActivityEhcpEventsMessageTextConvertor.GetAdlActivityEhcpEventsMessageText(alertMsg, iCpId);
                    HandleActvtAlarm(alertMsg, E_AlertType.MotionDetected, messageContent, alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType);
                    break;

                // Only this case produces NormalGrpAlert. That is the one subtype for which
                // HandleActvtAlarm computes an activity report, takes its severity and may drop
                // the alert when the report is not valid.
                case EHCP_EVENT.ADL_ACTIVITY_FUNCTION:
                    HandleActvtAlarm(alertMsg, E_AlertType.NormalGrpAlert, E_AlertType.NormalGrpAlert.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType, message);
                    break;

                // No device id is passed, so the acute alert is stored with device id 0. The
                // possibleFall preference gates it.
                case EHCP_EVENT.EHCP_POSSIBLE_FALL_DETECTED:
                    HandleAcuteAlarm(alertMsg, E_AlertType.PossbleFall, E_AlertType.PossbleFall.ToString(), alertTime, iCpId, baseMessage.DeviceType);
                    break;

                // Device number 0 makes HandleActvtAlarm take the label from the device label
                // manager instead of a device lookup. The notAtHome preference gates it.
                case EHCP_EVENT.EHCP_NOT_HOME_DURING_THE_DAY:
                    messageContent = AdlActivityEhcpEventsMessageTextConvertor.GetAdlActivityEhcpEventsMessageText(alertMsg, iCpId);
                    HandleActvtAlarm(alertMsg, E_AlertType.NotAtHomeDay, messageContent, alertTime, iCpId, 0, baseMessage.DeviceType);
                    break;

                // The event is cast to the out-of-home interface, so a SpecificEvent of any other
                // type throws InvalidCastException here.
                case EHCP_EVENT.EHCP_OUT_OF_HOME_ALERT:
                    var outOfHomeAlert = (IEHCP_EVENT_OUT_OF_HOME_ALERT)baseMessage.SpecificEvent;
                    // A null IsAAOOEventSent counts as true, so the alert is raised unless the
                    // flag is explicitly false.
                    if (outOfHomeAlert.IsAAOOEventSent ?? true)
                    {
                        HandleActvtAlarm(alertMsg, E_AlertType.MinutesOutOfDoor, E_AlertType.MinutesOutOfDoor.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType);
                    }
                    // The end of the out-of-home period is recorded whether or not the alert was
                    // raised. It is recorded with the minutes since the user left and the panel's
                    // local time, UTC time and UTC offset.
                    _outOfHomeBl.HandleOutOfHomeEnd(iCpId, false, baseMessage.PanelTime, baseMessage.PanelUtcTime, outOfHomeAlert.timeSinceMonitoredUserleftHomeMinutes, true, baseMessage.OffsetFromUtc);
                    break;

                case EHCP_EVENT.EHCP_OUT_OF_HOME_TIMER_CONFIGURATION_REQUEST:
                    // The panel's timer is configured first, when the out-of-home logic asks for
                    // it, and only then is the start of the period recorded. A failed
                    // configuration shows only in ConfigOutOfHome's return value, so the start is
                    // recorded either way.
                    if (_outOfHomeBl.ShouldSendOutOfHomeConfigCommand(iCpId))
                    {
                        ConfigOutOfHome(iCpId, alertTime);
                    }
                    var timerRequest = (IEHCP_EVENT_OUT_OF_HOME_TIMER_CONFIGURATION_REQUEST)baseMessage.SpecificEvent;
                    _outOfHomeBl.HandleOutOfHomeStart(iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.PanelTime, baseMessage.PanelUtcTime, true, timerRequest.timeSinceMonitoredUserleftHomeMinutes);
                    break;

                // Keep-alives create nothing and are the only path that returns true.
                case EHCP_EVENT.EHCP_KEEP_ALIVE:
                    return true;

                // Water, gas and smoke events pass no device id, except gas sensor trouble, so
                // their alerts are stored with device id 0. They are gated by the waterLeakage,
                // gas and smoke preferences.
                case EHCP_EVENT.EHCP_WATER_LEVEL_OK:
                    HandleAcuteAlarm(alertMsg, E_AlertType.WaterLevelOkayAlarm, E_AlertType.WaterLevelOkayAlarm.ToString(), alertTime, iCpId, baseMessage.DeviceType);
                    break;
                case EHCP_EVENT.EHCP_WATER_LEVEL_ALARM:
                    HandleAcuteAlarm(alertMsg, E_AlertType.WaterLevelAlarm, E_AlertType.WaterLevelAlarm.ToString(), alertTime, iCpId, baseMessage.DeviceType);
                    break;
                case EHCP_EVENT.EHCP_GAS_DETECTED_ALARM:
                    HandleAcuteAlarm(alertMsg, E_AlertType.Gas, E_AlertType.Gas.ToString(), alertTime, iCpId, baseMessage.DeviceType);
                    break;
                case EHCP_EVENT.EHCP_GAS_OK:
                    HandleAcuteAlarm(alertMsg, E_AlertType.GasOkay, E_AlertType.GasOkay.ToString(), alertTime, iCpId, baseMessage.DeviceType);
                    break;
                case EHCP_EVENT.EHCP_GAS_SENSOR_TROUBLE:
                    HandleAcuteAlarm(alertMsg, E_AlertType.GasNotOkay, E_AlertType.GasNotOkay.ToString(), alertTime, iCpId, baseMessage.DeviceType, deviceId: baseMessage.SpecificEvent.deviceNumber);
                    break;
                case EHCP_EVENT.EHCP_SMOKE_OK:
                    HandleAcuteAlarm(alertMsg, E_AlertType.SmokeOkay, E_AlertType.SmokeOkay.ToString(), alertTime, iCpId, baseMessage.DeviceType);
                    break;
                case EHCP_EVENT.EHCP_SMOKE_DETECTED_ALARM:
                    HandleAcuteAlarm(alertMsg, E_AlertType.Smoke, E_AlertType.Smoke.ToString(), alertTime, iCpId, baseMessage.DeviceType);
                    break;

                // All these ADL analysis events share one alert type and converter-built text.
                // HandleActvtAlarm still picks the preference by event code: lowActivity,
                // excessiveActivity, notAtHome, presence, or abnormalActivity as the default. A
                // third-party monitor failure is filed in the system information group instead of
                // the activity group.
                case EHCP_EVENT.ADL_ROOM_ACTIVITY_EVENTS:
                case EHCP_EVENT.ADL_ROOM_DAILY_TRENDS:
                case EHCP_EVENT.ADL_DAILY_TRENDS:
                case EHCP_EVENT.ADL_ROOM_ABNORMAL_EVENTS:
                case EHCP_EVENT.ADL_ROOM_MOTN_TIME_ACT_EX:
                case EHCP_EVENT.ADL_ROOM_NO_ACV_TIME_EX:
                case EHCP_EVENT.ADL_MOTN_TIME_ACT_EX:
                case EHCP_EVENT.ADL_NO_ACV_TIME_EX:
                case EHCP_EVENT.ADL_ACT_AWAY_DIFF_EX:
                case EHCP_EVENT.ADL_ABNORMAL_EVENTS:
                case EHCP_EVENT.ADL_ROOM_NUM_OF_SEN_ACT_EX:
                case EHCP_EVENT.ADL_NUM_OF_SEN_ACT_EX:
                case EHCP_EVENT.EHCP_ADL_AT_LEAST_ONE_MOTION:
                case EHCP_EVENT.EHCP_THIRD_PARTY_IDENTIFIED_MONITOR_FAILURE:
                    messageContent = AdlActivityEhcpEventsMessageTextConvertor.GetAdlActivityEhcpEventsMessageText(alertMsg, iCpId);
                    HandleActvtAlarm(alertMsg, E_AlertType.ExcessiveActivityAlarm, messageContent, alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType);
                    break;
                case EHCP_EVENT.EHCP_UNEXPECTED_ENTRY_EXIT:
                    messageContent = AdlActivityEhcpEventsMessageTextConvertor.GetAdlActivityEhcpEventsMessageText(alertMsg, iCpId);
                    HandleActvtAlarm(alertMsg, E_AlertType.UnexpectedEntryExit, messageContent, alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType);
                    break;
                // Climate events are acute alerts with converter-built text, gated by the
                // extremeTemperature preference. They pass no device id.
                case EHCP_EVENT.EHCP_CLIMATE_CHANGE_ALARM_LOW_TEMPERATURE:
                    messageContent = AdlActivityEhcpEventsMessageTextConvertor.GetAdlActivityEhcpEventsMessageText(alertMsg, iCpId);
                    HandleAcuteAlarm(alertMsg, E_AlertType.LowTemp, messageContent, alertTime, iCpId, baseMessage.DeviceType);
                    break;
                case EHCP_EVENT.EHCP_CLIMATE_CHANGE_LOW_TEMPERATURE_OK:
                    messageContent = AdlActivityEhcpEventsMessageTextConvertor.GetAdlActivityEhcpEventsMessageText(alertMsg, iCpId);
                    HandleAcuteAlarm(alertMsg, E_AlertType.LowTempOkay, messageContent, alertTime, iCpId, baseMessage.DeviceType);
                    break;
                case EHCP_EVENT.EHCP_CLIMATE_CHANGE_ALARM_HIGH_TEMPERATURE:
                    messageContent = AdlActivityEhcpEventsMessageTextConvertor.GetAdlActivityEhcpEventsMessageText(alertMsg, iCpId);
                    HandleAcuteAlarm(alertMsg, E_AlertType.HighTemp, messageContent, alertTime, iCpId, baseMessage.DeviceType);
                    break;
                case EHCP_EVENT.EHCP_CLIMATE_CHANGE_HIGH_TEMPERATURE_OK:
                    messageContent = AdlActivityEhcpEventsMessageTextConvertor.GetAdlActivityEhcpEventsMessageText(alertMsg, iCpId);
                    HandleAcuteAlarm(alertMsg, E_AlertType.HighTempOkay, messageContent, alertTime, iCpId, baseMessage.DeviceType);
                    break;

                // All reset variants are read through the reset-information interface, and the
                // event name itself becomes the alert text. ParserToAlertHandlerID has no case for
                // these codes, so the stored alert type is None. HandleTechnicalAlarm gives them
                // level 3.
                case EHCP_EVENT.EHCP_DEVICE_RESET_INFORMATION:
                case EHCP_EVENT.EHCP_DEVICE_POWER_UP_RESET:
                case EHCP_EVENT.EHCP_DEVICE_WATCHDOG_RESET:
                case EHCP_EVENT.EHCP_DEVICE_SOFTWARE_RESET:
                case EHCP_EVENT.EHCP_DEVICE_HARDWARE_RESET:
                case EHCP_EVENT.EHCP_DEVICE_FACTORY_RESET:
                    var resetInfo = (IEHCP_EVENT_DEVICE_RESET_INFORMATION)baseMessage.SpecificEvent;
                    HandleTechnicalAlarm(alertMsg, baseMessage.SpecificEvent.ehcpEvent.ToString(), alertTime, iCpId, resetInfo.deviceNumber, resetInfo.DeviceType);
                    break;

                // The text is the FrontDoorOpenTooLong name, while ParserToAlertHandlerID gives
                // FrontDoorAlert as the alert type for this code.
                case EHCP_EVENT.EHCP_FRONT_DOOR_OPEN_FOR_TOO_LONG:
                    HandleTechnicalAlarm(alertMsg, E_AlertType.FrontDoorOpenTooLong.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType, shouldSendSms: true, shouldSendMail: true);
                    break;

                case EHCP_EVENT.EHCP_FRONT_DOOR_OPEN_FOR_TOO_SHORT:
                    HandleTechnicalAlarm(alertMsg, E_AlertType.FrontDoorOpenTooShort.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType, shouldSendSms: true, shouldSendMail: true);
                    break;

                case EHCP_EVENT.EHCP_FRONT_DOOR_ARMING_FAILURES:
                    HandleTechnicalAlarm(alertMsg, E_AlertType.FrontDoorArmingFailure.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType, shouldSendSms: true, shouldSendMail: true);
                    break;

                case EHCP_EVENT.EHCP_ANN_SENSOR_BATTERY_LOW:
                    // isByPass is true only for device types up to Sensor_RF_Default on a panel
                    // whose model value is 7; see IsNeedToChangeByPassMode.
                    HandleTechnicalAlarm(alertMsg, E_AlertType.Battery.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType, isByPass: IsNeedToChangeByPassMode(baseMessage.DeviceType, baseMessage.model), shouldSendSms: true, shouldSendMail: true);
                    break;

                case EHCP_EVENT.EHCP_ANN_SENSOR_ABSENT:
                    HandleTechnicalAlarm(alertMsg, E_AlertType.SensorAbsent.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType, shouldSendSms: true, shouldSendMail: true);
                    break;

                case EHCP_EVENT.EHCP_ANN_SENSOR_TAMPER:
                    HandleTechnicalAlarm(alertMsg, E_AlertType.TamperAlert.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType, shouldSendSms: true, shouldSendMail: true);
                    break;

                case EHCP_EVENT.EHCP_ANN_SENSOR_TEST_TIMEOUT:
                    HandleTechnicalAlarm(alertMsg, E_AlertType.SensorTestTimeout.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType, shouldSendSms: true, shouldSendMail: true);
                    break;

                case EHCP_EVENT.EHCP_RF_SENSOR_BATTERY_LOW:
                    // Device number 0 is passed, so HandleTechnicalAlarm labels the alert as the
                    // control panel and stores device id 0.
                    HandleTechnicalAlarm(alertMsg, E_AlertType.EHCP_RF_SENSOR_BATTERY_LOW.ToString(), alertTime, iCpId, 0, baseMessage.DeviceType, shouldSendSms: true, shouldSendMail: true);
                    break;

                case EHCP_EVENT.EHCP_RF_SENSOR_OUT_OF_DATE:
                    HandleTechnicalAlarm(alertMsg, E_AlertType.EHCP_RF_SENSOR_OUT_OF_DATE.ToString(), alertTime, iCpId, 0, baseMessage.DeviceType, shouldSendSms: true, shouldSendMail: true);
                    break;

                case EHCP_EVENT.EHCP_ANN_SENSOR_AC_POWER_FAIL:
                    // The AC power fail and AC power OK cases both read the device number through
                    // the AC power fail interface.
                    var acFail = (IEHCP_EVENT_PERIPHERAL_AC_POWER_FAIL)baseMessage.SpecificEvent;
                    HandleTechnicalAlarm(alertMsg, E_AlertType.EHCP_ANN_SENSOR_AC_POWER_FAIL.ToString(), alertTime, iCpId, acFail.deviceNumber, baseMessage.DeviceType, shouldSendSms: true, shouldSendMail: true);
                    break;

                case EHCP_EVENT.EHCP_ANN_SENSOR_AC_POWER_OK:
                    var acOK = (IEHCP_EVENT_PERIPHERAL_AC_POWER_FAIL)baseMessage.SpecificEvent;
                    HandleTechnicalAlarm(alertMsg, E_AlertType.EHCP_ANN_SENSOR_AC_POWER_OK.ToString(), alertTime, iCpId, acOK.deviceNumber, baseMessage.DeviceType, shouldSendSms: true, shouldSendMail: true);
                    break;

                case EHCP_EVENT.EHCP_FRONT_DOOR_DEACTIVATED:
                    // Release-information events supply their own device type instead of the
                    // message's, and their string form becomes genericParam. Both front-door
                    // release codes get level 3 in HandleTechnicalAlarm.
                    var deActivate = (IEHCP_EVENT_RELEASE_INFORMATION)baseMessage.SpecificEvent;
                    HandleTechnicalAlarm(alertMsg, E_AlertType.FrontDoorDeactivated.ToString(), alertTime, iCpId, deActivate.deviceNumber, deActivate.deviceType, genericParam: deActivate.ToString());
                    break;

                case EHCP_EVENT.EHCP_FRONT_DOOR_DEACTIVATE_CONFIRM:
                    var confirm = (IEHCP_EVENT_RELEASE_INFORMATION)baseMessage.SpecificEvent;
                    HandleTechnicalAlarm(alertMsg, E_AlertType.FrontDoorDeactivateConfirm.ToString(), alertTime, iCpId, confirm.deviceNumber, confirm.deviceType, genericParam: confirm.ToString());
                    break;

                case EHCP_EVENT.EHCP_FILE_DOWNLOAD_FAILED:
                    var dl = (IEHCP_EVENT_FILE_DOWNLOAD_RESULT)baseMessage.SpecificEvent;
                    // A device number of 99 is sent on as 0, and any other number is kept, so 4
                    // stays 4. HandleTechnicalAlarm takes the label from the file type in either
                    // case. The result code, localized through ToADLStr, becomes genericParam.
                    HandleTechnicalAlarm(alertMsg, E_AlertType.FileDownloadFailed.ToString(), alertTime, iCpId, dl.deviceNumber == 99 ? 0 : dl.deviceNumber, baseMessage.DeviceType, genericParam: dl.result.ToString().ToADLStr());
                    break;

                case EHCP_EVENT.ADL_DEVICE_STATUS_LIST:
                    // ReSharper disable once UnusedVariable
                    Task.Factory.StartNew(() => DeviceStatusListToDb(alertMsg));
                    break;

                case EHCP_EVENT.ADL_CP_STATUS_COMM_EX:
                    // ReSharper disable once UnusedVariable
                    Task.Factory.StartNew(() => CpStatusCommToDb(alertMsg));
                    break;

                case EHCP_EVENT.EHCP_EMERGENCY_CALL_SETTING:
                    // The event name is the alert text. ParserToAlertHandlerID has no case for
                    // this code, so the alert type is None.
                    HandleTechnicalAlarm(baseMessage, baseMessage.SpecificEvent.ehcpEvent.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType);
                    break;

                case EHCP_EVENT.EHCP_HELP_REQUEST:
                    // dispatchOnlyFlag is true for help request and help received.
                    // HandleAcuteAlarm then skips the preference lookup and creates the alert even
                    // when the resident has no settings. genericParam is explicitly empty.
                    HandleAcuteAlarm(alertMsg, E_AlertType.Help, E_AlertType.Help.ToString(), alertTime, iCpId, baseMessage.DeviceType, string.Empty, baseMessage.SpecificEvent.deviceNumber, true);
                    break;
                case EHCP_EVENT.EHCP_HELP_RECEIVED:
                    HandleAcuteAlarm(alertMsg, E_AlertType.HelpReceived, E_AlertType.HelpReceived.ToString(), alertTime, iCpId, baseMessage.DeviceType, string.Empty, baseMessage.SpecificEvent.deviceNumber, true);
                    break;

                case EHCP_EVENT.EHCP_MOBILE_PROFILE_BUTTON_PRESS_ESCAPE:
                case EHCP_EVENT.EHCP_MOBILE_PROFILE_BUTTON_PRESS_SECURITY_PASS:
                case EHCP_EVENT.EHCP_MOBILE_PROFILE_BUTTON_PRESS_EMERGENCY:
                case EHCP_EVENT.EHCP_MOBILE_PROFILE_BUTTON_PRESS_PANIC:
                case EHCP_EVENT.EHCP_MOBILE_PROFILE_BUTTON_PRESS_DURESS:
                    // Every mobile profile button press becomes an SOS-group alert with no
                    // preference check.
                    HandleSecurity(baseMessage, alertTime, iCpId, baseMessage.DeviceType, baseMessage.SpecificEvent.deviceNumber);
                    break;

                case EHCP_EVENT.EHCP_MOBILE_PHONE_NUMBER_PROVISIONING_FAIL:
                    var provisioningFail = (IEHCP_Mobile_Phone_Number_Provisioning_Fail)baseMessage.SpecificEvent;
                    // The new phone number from the provisioning-fail event is carried as
                    // genericParam.
                    HandleTechnicalAlarm(alertMsg, baseMessage.SpecificEvent.ehcpEvent.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType, genericParam: provisioningFail.NewPhoneNumber);
                    break;

                case EHCP_EVENT.EHCP_MOBILE_USER_ACTIVATION_NOTIFICATION:
                    // These mobile notifications become technical alerts without SMS or mail.
                    HandleTechnicalAlarm(alertMsg, E_AlertType.LogingNotificationSend.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType);
                    break;
                case EHCP_EVENT.EHCP_MOBILE_INDIVIDUALISE_COUTRY_CODE_BEFORE_DISCONNECT:
                    HandleTechnicalAlarm(alertMsg, E_AlertType.PhoneNumberDialingSetting.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType);
                    break;
                case EHCP_EVENT.EHCP_MOBILE_DEVICE_OPERATING_STATUS:
                    HandleTechnicalAlarm(alertMsg, E_AlertType.DeviceStatus.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType);
                    break;
                case EHCP_EVENT.EHCP_MOBILE_DEVICE_NOTIFICATION:
                    HandleTechnicalAlarm(alertMsg, E_AlertType.DeviceID.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType);
                    break;
                case EHCP_EVENT.EHCP_MOBILE_APPLICATION_UPGRADE_NOTIFICATION:
                    HandleTechnicalAlarm(alertMsg, E_AlertType.ApplicationUpgrade.ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType);
                    break;

                case EHCP_EVENT.EHCP_MOBILE_APPLICATION_LOCATION_SERVICES:
                case EHCP_EVENT.EHCP_MOBILE_BLE_STATUS:
                case EHCP_EVENT.EHCP_PAIRED_DEVICE_BATTERY_STATUS:
                    // For location, BLE and paired-device battery, ParserToAlertHandlerID picks an
                    // on/off or low/ok alert type from the event's status. These cases request SMS
                    // and mail.
                    HandleTechnicalAlarm(alertMsg, ParserToAlertHandlerID(alertMsg).ToString(), alertTime, iCpId, baseMessage.SpecificEvent.deviceNumber, baseMessage.DeviceType, shouldSendSms: true, shouldSendMail: true);
                    break;
            }

            // Reached by every handled case except keep-alive, and by any code no case matches.
            return false;
        }

        /// <summary>
        /// Creates a technical alarm only when the resident's technical preference is explicitly
        /// true. Null settings or a null or false flag end the call with nothing created and
        /// AlertAdded untouched. dvRoomId serves both for the label lookup and as the stored device
        /// id.
        /// </summary>
        private void HandleTechnicalAlarm(IAlertMsg alertMsg, string alertText,  DateTime alertTime,  int iCpId,  int dvRoomId, WeR.Infrastructure.Enums.AdlEventModel.DEVICE_TYPE deviceType, bool isByPass = false, string genericParam = "",
            bool shouldSendSms = false, bool shouldSendMail = false)
        {
            // Stays 0 unless the event is in the list below, which raises it to 3.
            int techAlertLevel = 0;
            var alertSettings = GetResidentAlertSettings(alertMsg.panelAccount, iCpId);
            if (alertSettings == null || (alertSettings.technical == null || alertSettings.technical.Value == false))
                return;

            string deviceLabel;
            // Device 0 is labelled as the control panel with the localized CONTROL_PANEL token. A
            // failed file download is labelled by its file type whatever its device number. Any
            // other device is looked up by panel, device family and number; for example, dvRoomId
            // 5 with no stored device or an empty label gives "Device #5".
            if (dvRoomId == 0 && alertMsg.SpecificEvent.ehcpEvent != EHCP_EVENT.EHCP_FILE_DOWNLOAD_FAILED)
            {
                deviceLabel = "CONTROL_PANEL".ToADLStr();
            }
            else if (alertMsg.SpecificEvent.ehcpEvent == EHCP_EVENT.EHCP_FILE_DOWNLOAD_FAILED)
            {
                // The cast relies on the event code having just been checked as
                // EHCP_FILE_DOWNLOAD_FAILED.
                var fileDownloadResult = (IEHCP_EVENT_FILE_DOWNLOAD_RESULT) alertMsg.SpecificEvent;
                deviceLabel = DeviceLabelMapper.GetFileDownloadTypeResourceTokens(fileDownloadResult.fileType);
            }
            else
            {
                // The family is derived from deviceType, so the same number in another family
                // names a different device.
                var res = _devicesDataManager.GetDeviceByPanelDeviceNumberFamily(iCpId, Convert.ToInt32(deviceType.GetDeviceFamily()), dvRoomId);
                deviceLabel = res != null ? res.Label : string.Empty;
                // An empty stored label falls back to the numbered form, the same as a missing
                // device.
                if (deviceLabel == string.Empty)
                    deviceLabel = "Device #" + dvRoomId;
            }

            // set a high alert level in one of the following events
            switch (alertMsg.SpecificEvent.ehcpEvent)
            {
                // The list includes all six reset codes, both front-door release events, failed
                // downloads and the three trouble reports. PSTN, SIM, battery and mobile events
                // stay at level 0.
                case EHCP_EVENT.EHCP_FILE_DOWNLOAD_FAILED:
                case EHCP_EVENT.EHCP_FRONT_DOOR_DEACTIVATED:
                case EHCP_EVENT.EHCP_DEVICE_RESET_INFORMATION:
                case EHCP_EVENT.EHCP_DEVICE_POWER_UP_RESET:
                case EHCP_EVENT.EHCP_DEVICE_WATCHDOG_RESET:
                case EHCP_EVENT.EHCP_DEVICE_SOFTWARE_RESET:
                case EHCP_EVENT.EHCP_DEVICE_HARDWARE_RESET:
                case EHCP_EVENT.EHCP_FRONT_DOOR_DEACTIVATE_CONFIRM:
                case EHCP_EVENT.EHCP_SENSOR_TRIPPED_TROUBLE_REPORT:
                case EHCP_EVENT.EHCP_SENSOR_TAMPER_TROUBLE_REPORT:
                case EHCP_EVENT.EHCP_SYSTEM_TROUBLE_REPORT:
                case EHCP_EVENT.EHCP_DEVICE_FACTORY_RESET:
                    techAlertLevel = 3;
                    break;
            }

            // The alert type comes from ParserToAlertHandlerID, independent of alertText, and
            // alertText is also passed as the description. The level string is fixed to LVL_HIGH,
            // and the device family comes from deviceType.
            _alertApi.CreatNewAlert(iCpId,
                eAlertGroupType.TECHNICAL_ALARM_GROUP,
                ParserToAlertHandlerID(alertMsg),
                alertText,
                techAlertLevel,
                alertTime,
                deviceLabel, dvRoomId,
                "LVL_HIGH",
                alertText, shouldSendSms, shouldSendMail, isByPass, "", deviceType.GetDeviceFamily(), genericParam, alertMsg);
            // Set only after CreatNewAlert returns. If that call throws, the flag stays as it was.
            alertMsg.AlertAdded = true;
        }

        /// <summary>
        /// Security button presses skip every preference check. They are stored in the SOS group as
        /// Unassigned with level 0 and no SMS, mail or bypass, and the trimmed device label doubles
        /// as the description.
        /// </summary>
        private void HandleSecurity(IAlertMsg alertMsg, DateTime alertTime, int iCpId, WeR.Infrastructure.Enums.AdlEventModel.DEVICE_TYPE deviceType, int deviceId = 0)
        {
            var deviceLabel = _deviceLabelManager.GetDeviceLabel(alertMsg, iCpId);
            _alertApi.CreatNewAlert(iCpId,
                eAlertGroupType.SOS_GROUP,
                E_AlertType.Unassigned,
                E_AlertType.Unassigned.ToString(),
                0,
                alertTime,
                deviceLabel, deviceId,
                "LVL_HIGH",
                deviceLabel.Trim(), false, false, false, "", deviceType.GetDeviceFamily(), String.Empty, alertMsg);
            alertMsg.AlertAdded = true;
        }

        /// <summary>
        /// Acute alarms are gated by the preference mapped from the subtype unless dispatchOnlyFlag
        /// is set, and they always request SMS and mail. A null deviceType is stored under the
        /// ControlPanel family.
        /// </summary>
        private void HandleAcuteAlarm(IAlertMsg alertMsg, E_AlertType eAlrtSubType, string sAlrmTxt, DateTime alertTime, int iCpId, WeR.Infrastructure.Enums.AdlEventModel.DEVICE_TYPE? deviceType, string genericParam = "",  int deviceId = 0, bool dispatchOnlyFlag = false)
        {
            if (!dispatchOnlyFlag)
            {
                var alertSettings = GetResidentAlertSettings(alertMsg.panelAccount, iCpId);

                // Missing settings and a false or null preference both stop the alert.
                if (alertSettings == null || !IsAlertPrefExitForAlertType(eAlrtSubType, alertSettings))
                    return;
            }

            var deviceLabel = _deviceLabelManager.GetDeviceLabel(alertMsg, iCpId);
            // Level 0 and LVL_HIGH are fixed here. The alert text is sAlrmTxt, which for climate
            // events is converter-built text instead of a type name.
            _alertApi.CreatNewAlert(iCpId,
                eAlertGroupType.ACUTE_ALARM_GROUP,
                eAlrtSubType,
                sAlrmTxt,
                0,
                alertTime,
                deviceLabel, deviceId,
                "LVL_HIGH",
                deviceLabel.Trim(), true, true, false, "", deviceType.HasValue ? deviceType.Value.GetDeviceFamily() : AlertDeviceFamily.ControlPanel, genericParam, alertMsg);

            alertMsg.AlertAdded = true;
        }

        /// <summary>
        /// Activity alarms are gated by a preference chosen from the event code, not from
        /// eAlrtSubType. For NormalGrpAlert an activity report decides the severity and whether the
        /// alert is stored at all. The stored device id is always 0, and message is read only by
        /// the diagnostic log.
        /// </summary>
        private void HandleActvtAlarm(IAlertMsg alertMsg, E_AlertType eAlrtSubType, string sAlrmTxt, DateTime alertTime, int iCpId, int iDvRoomId, WeR.Infrastructure.Enums.AdlEventModel.DEVICE_TYPE deviceType, string message = null)
        {
            // The default severity, replaced only by the report's sAlrtSvrt for NormalGrpAlert.
            var alertLevel = "LVL_HIGH";

            var alertSettings = GetResidentAlertSettings(alertMsg.panelAccount, iCpId);
            if (alertSettings == null)
                return;

            if (!IsAlertPrefExistForLogicalEvent(alertMsg, alertSettings))
                return;

            // Stays null for every other subtype, and the check further down treats null as valid.
            ActvtInfReport actvtInfReport=null;
            if (eAlrtSubType.Equals(E_AlertType.NormalGrpAlert))
            {
           
                // The report is computed from the panel id and alert time. pActvitReportRules is
                // used only in the log below.
                actvtInfReport = new AlertInfoCls().GetAlertInfo(iCpId, alertTime, out List<ActvtReportRules> pActvitReportRules);
                // alertLevel takes the report's severity string. The next line casts the event to
                // the low-activity interface to attach the translated report, so an
                // ADL_ACTIVITY_FUNCTION event of any other type throws InvalidCastException.
                alertLevel = actvtInfReport.sAlrtSvrt;
                ((IEHCP_EVENT_LOW_ACTIVITY_ALERT)alertMsg.SpecificEvent).ActivityInfoReport = TranslateAlertMessage(actvtInfReport);
            
                // Logs an HTML table holding the current time, message, validity, total grade,
                // severity and info text. It then adds the report groups and the rules, each
                // concatenated without separators, and the message object itself.
                Logger.Info(string.Format(@"
                            <table border='1'>
                                <tr><td style='font-weight:bold;color: #ff0000;'>{0}</td></tr>
                                <tr>
                                    <td style='font-weight:bold;color: #ff0000;'>
                                        {1}
                                        <br/>
                                        {8}
                                    </td>
                                </tr>
                                <tr>
                                    <td>
                                        <table style='margin-left:20px' border='1'>
                                            <tr>
                                                <td style='font-weight:bold'>bValid:</td>
                                                <td>{2}</td>
                                                <td style='font-weight:bold'>dTtlGrade:</td>
                                                <td>{3}</td>
                                                <td style='font-weight:bold'>sAlrtSvrt:</td>
                                                <td>{4}</td>
                                                <td style='font-weight:bold'>sAlrtInf:</td>
                                                <td>{5}</td>
                                            </tr>
                                        </table>
                                    </td>
                                </tr>
                                <tr><td style='font-weight:bold'>pRepGrp</td></tr>
                                {6}
                                <tr><td style='font-weight:bold'>pActvitReportRules</td></tr>
                                <tr>
                                    <td>
                                        <table style='margin-left:20px' border='1'>
                                            {7}
                                        </table>
                                    </td>
                                </tr>
                            </table>
                            <br/><br/>
                        ", DateTimeService.Get(DateTimeProviderTypeEnum.Default).Value, message, actvtInfReport.bValid, actvtInfReport.dTtlGrade, actvtInfReport.sAlrtSvrt, actvtInfReport.sAlrtInf, string.Join("", actvtInfReport.ReportGroups), string.Join("", pActvitReportRules), alertMsg), true);
            }

            // For example, a NormalGrpAlert whose report has bValid false goes to the else branch
            // and is only logged, while any other subtype has a null report and always continues.
            if (actvtInfReport == null || actvtInfReport.bValid) // persist to ActvtAlertSts only if bValid==true
            {
                // Stays empty unless the event is an out-of-home alert. In that case the minutes
                // since leaving home are sent as genericParam, so 45 becomes "45".
                string outOfHomeMinutes = string.Empty;
                if (alertMsg.SpecificEvent is IEHCP_EVENT_OUT_OF_HOME_ALERT outOfHomeAlert)
                {
                    var minutes = outOfHomeAlert.timeSinceMonitoredUserleftHomeMinutes;
                    outOfHomeMinutes = minutes.ToString();
                }

                string deviceLabel;
                // Resolved from the container on each call instead of using the injected
                // _deviceLabelManager.
                var deviceLabelManager = IocManager.Instance.Resolve<IDeviceLabelManager>();
                if (iDvRoomId == 0)
                {
                    deviceLabel = deviceLabelManager.GetDeviceLabel(alertMsg, iCpId);
                }
                else
                {
                    // When the device has no record or no label, the device type name from the
                    // activity device table is used instead.
                    var res = _devicesDataManager.GetDeviceByPanelDeviceNumberFamily(iCpId, Convert.ToInt32(deviceType.GetDeviceFamily()), iDvRoomId);
                    deviceLabel = res != null ? res.Label : string.Empty;
                    if (deviceLabel == string.Empty)
                        deviceLabel = _devicesDataManager.GetDeviceTypeFromActvtDevTbl(iDvRoomId);

                    // A non-empty label gets one trailing space, so "Kitchen" becomes "Kitchen ".
                    // The description argument below trims it again, so only the label argument
                    // keeps the space.
                    deviceLabel += (deviceLabel == "" ? "" : " ");
                }

                // Only a third-party monitor failure goes to the system information group.
                var alertGroupType = alertMsg.SpecificEvent.ehcpEvent == EHCP_EVENT.EHCP_THIRD_PARTY_IDENTIFIED_MONITOR_FAILURE ? eAlertGroupType.SYSTEM_INFORMATION_GROUP : eAlertGroupType.ACTIVITY_ALARM_GROUP;
                // The info string is the report's sAlrtInf when a report exists. The device id is
                // fixed at 0 even when iDvRoomId named a device.
                _alertApi.CreatNewAlert(iCpId,
                    alertGroupType,
                    eAlrtSubType,
                    sAlrmTxt,
                    0,
                    alertTime,
                    deviceLabel, 0,
                    alertLevel,
                    deviceLabel.Trim(), true, true, false, actvtInfReport != null ? actvtInfReport.sAlrtInf : "", deviceType.GetDeviceFamily(), outOfHomeMinutes, alertMsg);

                alertMsg.AlertAdded = true;
            }
            else
            {
                // Reached only for a NormalGrpAlert whose report is not valid. AlertAdded is left
                // untouched.
                Logger.Info(string.Format("Mesage will not be stored in ActvtAlertSts;  actvtInfReport.bValid: {0}", actvtInfReport.bValid), true);
            }
        }

        /// <summary>
        /// Looks up preferences by the panel's account id. Every caller treats a null result as
        /// "create nothing", except help events in HandleAcuteAlarm, which never call it.
        /// </summary>
        private AlertPreferencesSettings GetResidentAlertSettings(string accountId,int panelId)
        {
            return _userDataAccess.GetResidentAlertSettings(accountId);
        }

        /// <summary>
        /// Picks a preference flag from the event code. Codes without a case, such as
        /// ADL_ACTIVITY_FUNCTION, ADL_NOMOTION_FUNCTION or EHCP_DOORSENSOR_OPEN, default to
        /// abnormalActivity. A null flag counts as false.
        /// </summary>
        private bool IsAlertPrefExistForLogicalEvent(IAlertMsg alertMsg,AlertPreferencesSettings alertPreferencesSettings)
        {
            var alertPref = alertPreferencesSettings.abnormalActivity;
            switch (alertMsg.SpecificEvent.ehcpEvent)
            {
                case EHCP_EVENT.ADL_ROOM_DAILY_TRENDS:
                case EHCP_EVENT.ADL_DAILY_TRENDS:
                    alertPref = alertPreferencesSettings.lowActivity;
                    break;
                case EHCP_EVENT.ADL_INACTIVITY_EVENTS:
                case EHCP_EVENT.EHCP_THIRD_PARTY_IDENTIFIED_MONITOR_FAILURE:
                    alertPref = alertPreferencesSettings.presence;
                    break;
                case EHCP_EVENT.ADL_ROOM_ABNORMAL_EVENTS:
                case EHCP_EVENT.ADL_ABNORMAL_EVENTS:
                case EHCP_EVENT.ADL_ROOM_NUM_OF_SEN_ACT_EX:
                case EHCP_EVENT.ADL_NUM_OF_SEN_ACT_EX:
                    alertPref = alertPreferencesSettings.excessiveActivity;
                    break;
                case EHCP_EVENT.ADL_ROOM_MOTN_TIME_ACT_EX:
                case EHCP_EVENT.ADL_ROOM_NO_ACV_TIME_EX:
                case EHCP_EVENT.ADL_MOTN_TIME_ACT_EX:
                case EHCP_EVENT.ADL_NO_ACV_TIME_EX:
                case EHCP_EVENT.EHCP_ADL_AT_LEAST_ONE_MOTION:
                    alertPref = alertPreferencesSettings.lowActivity;
                    break;
                case EHCP_EVENT.EHCP_NOT_HOME_DURING_THE_DAY:
                case EHCP_EVENT.EHCP_OUT_OF_HOME_ALERT:
                case EHCP_EVENT.ADL_ACT_AWAY_DIFF_EX:
                    alertPref = alertPreferencesSettings.notAtHome;
                    break;
                case EHCP_EVENT.ADL_MOTION_ON:
                case EHCP_EVENT.EHCP_ROOM_MOTION_ON:
                    alertPref = alertPreferencesSettings.doorOpen;
                    break;
                case EHCP_EVENT.EHCP_UNEXPECTED_ENTRY_EXIT:
                    alertPref = alertPreferencesSettings.unexpectedEntryExit;
                    break;
            }
           
            return alertPref.HasValue ? alertPref.Value : false;
        }

        /// <summary>
        /// Picks a preference flag from the acute subtype. Gas subtypes use gas, and every subtype
        /// without its own case, such as HighSeverity, FenceAlarm or the vacancy types, falls to
        /// sos. A null flag counts as false.
        /// </summary>
        private bool IsAlertPrefExitForAlertType(E_AlertType eAlrtSubType, AlertPreferencesSettings alertPreferencesSettings)
        {
            bool? pref=null;
            //for all types that determined in alerts
            switch (eAlrtSubType)
            {
                case E_AlertType.PossbleFall:
                case E_AlertType.ConfOfFall:
                    pref= alertPreferencesSettings.possibleFall;
                    break;
                case E_AlertType.Fall:
                case E_AlertType.FallAlarm:
                case E_AlertType.Emergency:
                case E_AlertType.MedEmerg:
                case E_AlertType.NonMedEmerg:
                case E_AlertType.EmergUndialablNo:
                    pref = alertPreferencesSettings.sos;
                    break;
                case E_AlertType.WaterLevelAlarm:
                case E_AlertType.WaterLevelOkayAlarm:
                    pref = alertPreferencesSettings.waterLeakage;
                    break;
                case E_AlertType.Smoke:
                case E_AlertType.SmokeOkay:
                    pref = alertPreferencesSettings.smoke;
                    break;
                case E_AlertType.LowTemp:
                case E_AlertType.LowTempOkay:
                case E_AlertType.HighTemp:
                case E_AlertType.HighTempOkay:
                    pref = alertPreferencesSettings.extremeTemperature;
                    break;
                case E_AlertType.ExcessiveActivityAlarm:
                    pref = alertPreferencesSettings.excessiveActivity;
                    break;
                case E_AlertType.UnexpectedEntryExit:
                    pref = alertPreferencesSettings.unexpectedEntryExit;
                    break;
                // Motion subtypes are gated by sos here, whereas the activity path gates the same
                // motion events by doorOpen.
                case E_AlertType.FridgeMotion:
                case E_AlertType.MotionDetected:
                    pref = alertPreferencesSettings.sos;
                    break;
                default:
                    // Gas is checked inside the default branch instead of having its own case. The
                    // outcome is the same as separate cases.
                    if ((eAlrtSubType == E_AlertType.Gas) || (eAlrtSubType == E_AlertType.GasOkay) || (eAlrtSubType == E_AlertType.GasNotOkay))
                    {
                        pref = alertPreferencesSettings.gas;
                        break;
                    }
                    else
                    {
                        pref = alertPreferencesSettings.sos;
                    }
                    break;
            }

            return pref.HasValue ? pref.Value : false;
        }

        /// <summary>
        /// Maps an event code to the alert type stored with the alert. It supplies the type for
        /// every technical alarm and the text for several mobile cases in ProcessAlert. Any code
        /// without a case returns None, including the reset events and EHCP_EMERGENCY_CALL_SETTING,
        /// and a possible fall returns None explicitly.
        /// </summary>
        private E_AlertType ParserToAlertHandlerID(IAlertMsg alertMsg)
        {
            switch (alertMsg.SpecificEvent.ehcpEvent)
            {
                case EHCP_EVENT.EHCP_RF_SENSOR_BATTERY_LOW:
                    return E_AlertType.EHCP_RF_SENSOR_BATTERY_LOW;
                case EHCP_EVENT.EHCP_RF_SENSOR_OUT_OF_DATE:
                    return E_AlertType.EHCP_RF_SENSOR_OUT_OF_DATE;
                case EHCP_EVENT.EHCP_ANN_SENSOR_AC_POWER_FAIL:
                    return E_AlertType.EHCP_ANN_SENSOR_AC_POWER_FAIL;
                case EHCP_EVENT.EHCP_ANN_SENSOR_AC_POWER_OK:
                    return E_AlertType.EHCP_ANN_SENSOR_AC_POWER_OK;
                case EHCP_EVENT.ADL_FRIDGE_MOTION_ON:
                    return E_AlertType.FridgeMotion;
                case EHCP_EVENT.ADL_MOTION_ON:
                    return E_AlertType.MotionDetected;
                case EHCP_EVENT.EHCP_ROOM_MOTION_ON:
                    return E_AlertType.MotionDetected;
                case EHCP_EVENT.ADL_ACTIVITY_FUNCTION:
                    return E_AlertType.NormalGrpAlert;
                case EHCP_EVENT.EHCP_NOT_HOME_DURING_THE_DAY:
                    return E_AlertType.NotAtHomeDay;
                case EHCP_EVENT.EHCP_OUT_OF_HOME_ALERT:
                    return E_AlertType.MinutesOutOfDoor;
                case EHCP_EVENT.EHCP_FALL_DOWN_ALARM_EVENT_REPORTED:
                    return E_AlertType.FallAlarm;
                case EHCP_EVENT.EHCP_POSSIBLE_FALL_DETECTED:
                    return E_AlertType.None;
                case EHCP_EVENT.EHCP_FRONT_DOOR_OPEN_FOR_TOO_LONG:
                    return E_AlertType.FrontDoorAlert;
                case EHCP_EVENT.EHCP_SMOKE_OK:
                    return E_AlertType.SmokeOkay;
                case EHCP_EVENT.EHCP_SMOKE_DETECTED_ALARM:
                    return E_AlertType.Smoke;
                case EHCP_EVENT.EHCP_ANN_SENSOR_TAMPER:
                    return E_AlertType.TamperAlert;
                case EHCP_EVENT.EHCP_ANN_SENSOR_TEST_TIMEOUT:
                    return E_AlertType.SensorTestTimeout;
                case EHCP_EVENT.EHCP_ANN_SENSOR_BATTERY_LOW:
                    return E_AlertType.Battery;
                case EHCP_EVENT.EHCP_ANN_SENSOR_ABSENT:
                    return E_AlertType.SensorAbsent;
                case EHCP_EVENT.EHCP_FRONT_DOOR_OPEN_FOR_TOO_SHORT:
                    return E_AlertType.FrontDoorOpenTooShort;
                case EHCP_EVENT.EHCP_FRONT_DOOR_ARMING_FAILURES:
                    return E_AlertType.FrontDoorArmingFailure;
                case EHCP_EVENT.EHCP_WATER_LEVEL_OK:
                    return E_AlertType.WaterLevelOkayAlarm;
                case EHCP_EVENT.EHCP_WATER_LEVEL_ALARM:
                    return E_AlertType.WaterLevelAlarm;
                case EHCP_EVENT.EHCP_FRONT_DOOR_DEACTIVATED:
                    return E_AlertType.FrontDoorDeactivated;
                case EHCP_EVENT.EHCP_FRONT_DOOR_DEACTIVATE_CONFIRM:
                    return E_AlertType.FrontDoorDeactivateConfirm;
                case EHCP_EVENT.EHCP_FILE_DOWNLOAD_FAILED:
                    return E_AlertType.FileDownloadFailed;
                case EHCP_EVENT.EHCP_IAS_E_CALL_BUTTON_PRESSED:
                    return E_AlertType.Emergency;
                case EHCP_EVENT.EHCP_EMERGENCY_NUMBER_UNDIALABLE:
                    return E_AlertType.EmergUndialablNo;
                case EHCP_EVENT.EHCP_NON_MEDICAL_EMERGENCY_BUTTON_PRESSED:
                    return E_AlertType.NonMedEmerg;
                case EHCP_EVENT.EHCP_MEDICAL_EMERGENCY_BUTTON_PRESSED:
                    return E_AlertType.MedEmerg;
                case EHCP_EVENT.EHCP_CELLULAR_TROUBLE_REPORT:
                    return E_AlertType.CellularAlarm;
                case EHCP_EVENT.EHCP_EXCEEDED_CONFIGURED_3_MINUTE_VACANCY:
                    return E_AlertType.MinuteVacancy;
                case EHCP_EVENT.EHCP_EXCEEDED_CONFIGURED_5_MINUTE_VACANCY:
                    return E_AlertType.MinuteVacancy5;
                case EHCP_EVENT.EHCP_EXCEEDED_CONFIGURED_30_MINUTE_VACANCY:
                    return E_AlertType.MinuteVacancy30;
                case EHCP_EVENT.EHCP_EXCEEDED_CONFIGURED_60_MINUTE_VACANCY:
                    return E_AlertType.MinuteVacancy60;
                case EHCP_EVENT.EHCP_EXCEEDED_CONFIGURED_120_MINUTE_VACANCY:
                    return E_AlertType.MinuteVacancy120;
                case EHCP_EVENT.EHCP_SYSTEM_TROUBLE_REPORT:
                    return E_AlertType.SystemTrouble;
                case EHCP_EVENT.EHCP_SENSOR_TRIPPED_TROUBLE_REPORT:
                    return E_AlertType.SensorTrippedTrouble;
                case EHCP_EVENT.EHCP_SENSOR_TAMPER_TROUBLE_REPORT:
                    return E_AlertType.SensorTamperTrouble;
                case EHCP_EVENT.EHCP_PSTN_TROUBLE_REPORT:
                    return E_AlertType.PSTN;
                case EHCP_EVENT.EHCP_PSTN_OK:
                    return E_AlertType.PSTNOk;
                case EHCP_EVENT.EHCP_SIM_CARD_TROUBLE_REPORT:
                    return E_AlertType.SimCardAlarm;
                case EHCP_EVENT.EHCP_SIM_CARD_OK:
                    return E_AlertType.SimCardOk;
                case EHCP_EVENT.EHCP_GAS_DETECTED_ALARM:
                    return E_AlertType.Gas;
                case EHCP_EVENT.EHCP_GAS_OK:
                    return E_AlertType.GasOkay;
                case EHCP_EVENT.EHCP_GAS_SENSOR_TROUBLE:
                    return E_AlertType.GasNotOkay;
                case EHCP_EVENT.EHCP_MOBILE_PHONE_NUMBER_PROVISIONING_INFORMATION:
                    return E_AlertType.PhoneNumberModification;
                case EHCP_EVENT.EHCP_MOBILE_WIFI_COVERAGE_STATUS:
                    return E_AlertType.WIFICoverageAlert;
                case EHCP_EVENT.EHCP_MOBILE_COMMUNICATOR_BATTERY_LOW:
                    return E_AlertType.BatteryLow;
                case EHCP_EVENT.EHCP_MOBILE_COMMUNICATOR_BATTERY_OK:
                    return E_AlertType.BatteryOk;
                case EHCP_EVENT.EHCP_MOBILE_USER_ACTIVATION_NOTIFICATION:
                    return E_AlertType.LogingNotificationSend;
                case EHCP_EVENT.EHCP_MOBILE_DEVICE_NOTIFICATION:
                    return E_AlertType.DeviceID;
                case EHCP_EVENT.EHCP_MOBILE_APPLICATION_UPGRADE_NOTIFICATION:
                    return E_AlertType.ApplicationUpgrade;
                case EHCP_EVENT.EHCP_MOBILE_APPLICATION_LOCATION_SERVICES:
                    // The event is cast with as. A status of Off gives the services-off type, and
                    // any other status gives the services-on type.
                    if ((alertMsg.SpecificEvent as IEHCP_MOBILE_APPLICATION_LOCATION_SERVICES).LocationsServicesStatus == LocationStatusTypes.Off)
                    {
                        return E_AlertType.EHCP_MBL_LOCATIONS_SERVICES_OFF;
                    }

                    return E_AlertType.EHCP_MBL_LOCATIONS_SERVICES_ON;
                case EHCP_EVENT.EHCP_MOBILE_BLE_STATUS:
                    // Same pattern for Bluetooth: only Off maps to the off type.
                    if ((alertMsg.SpecificEvent as IEHCP_MOBILE_BLE_STATUS_RESULT).BleServicesStatus == BluetoothStatusTypes.Off) {
                        return E_AlertType.EHCP_MBL__BLUETOOTH_IS_OFF;
                    }

                    return E_AlertType.EHCP_MBL__BLUETOOTH_IS_ON;
                case EHCP_EVENT.EHCP_PAIRED_DEVICE_BATTERY_STATUS:
                    // Only Low9Volt counts as low. Every other battery status maps to BatteryOk.
                    if ((alertMsg.SpecificEvent as IEHCP_PAIRED_DEVICE_BATTERY_STATUS).BatteryStatus == BatteryStatusEnum.Low9Volt)
                    {
                        return E_AlertType.BatteryLow;
                    }

                    return E_AlertType.BatteryOk;
                default:
                    return E_AlertType.None;
            }
        }

        /// <summary>
        /// Runs on the task started by ProcessAlert. Any exception is logged and swallowed, so it
        /// never surfaces from the unawaited task.
        /// </summary>
        private void DeviceStatusListToDb(IAlertMsg alert)
        {
            try
            {
                _devicesDataManager.AddDeviceStatusListFromAlertMessage(alert);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, nameof(DeviceStatusListToDb));
            }
        }

        /// <summary>
        /// True only when the device type is at or below Sensor_RF_Default in enum order and the
        /// panel model equals 7. Any later device type gives false without looking at the model.
        /// </summary>
        private bool IsNeedToChangeByPassMode(WeR.Infrastructure.Enums.AdlEventModel.DEVICE_TYPE deviceType, int panelModel)
        {
            return deviceType <= WeR.Infrastructure.Enums.AdlEventModel.DEVICE_TYPE.Sensor_RF_Default ? panelModel == 7 : false;
        }

        /// <summary>
        /// Background write for ADL_CP_STATUS_COMM_EX. It casts the event to the status info
        /// interface and saves it with the panel id and the panel's UTC time, and any exception is
        /// logged and swallowed.
        /// </summary>
        private void CpStatusCommToDb(IAlertMsg alert)
        {
            try
            {
                _panelsDataManagerAdl.SavePanelStatusLog(alert.PanelId, alert.PanelUtcTime, (IEHCP_CP_STATUS_INFO) alert.SpecificEvent);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, nameof(CpStatusCommToDb));
            }
        }

        /// <summary>
        /// Reads the out-of-home duration configured for alertTime in minutes and sends it to the
        /// panel in seconds; for example, 30 minutes is sent as 1800. Returns true only on a
        /// Success response, and any exception is logged and returns false.
        /// </summary>
        private bool ConfigOutOfHome(int iCpId, DateTime alertTime)
        {
            try
            {
                int outOfHomeConfigMinutes = _panelsDataManagerAdl.GetOutOfHomeDurationFromConfigForTime(alertTime);
                Logger.Info($"Time to config panel Out of home alert = {outOfHomeConfigMinutes}; for Time: {alertTime}",true);
                var panelAccount = _panelsDataManagerAdl.GetPanelAccountByCpId(iCpId);
                // The command is addressed by panel account, not by iCpId, so the account is
                // looked up first.
                var response = _facadeCommandsExecutor.SendOutOfHomeConfiguration(panelAccount, outOfHomeConfigMinutes * 60);
                bool bRes = (response.Response == ResponseCode.Success);
                if (bRes == true)
                {
                    Logger.Info($"Panel number = {panelAccount} succeed config Out Of Home with time = {outOfHomeConfigMinutes}", true);
                }
                else
                {
                    Logger.Info($"Panel number = {panelAccount} Failed config Out Of Home with time = {outOfHomeConfigMinutes}, ResponseCode = {response.Response}", true);
                }
                return bRes;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, nameof(ConfigOutOfHome));
                return false;
            }
        }
        /// <summary>
        /// Copies the computed activity report into IoC-resolved report objects: one group per
        /// ReportGroups entry and one info item per rule in each group. It also adds texts
        /// translated from the ReportRules resources.
        /// </summary>
        private IResidentLowActivityReport TranslateAlertMessage(ActvtInfReport calculatedData)
        {
            var pResLowActReport = IocManager.Instance.Resolve<IResidentLowActivityReport>();

            pResLowActReport.Sensitivity = calculatedData.SensitiveEventCount;
            pResLowActReport.Grade = calculatedData.dTtlGrade;

            var csi = 0; // continuous serial index
            foreach (var infoGroup in calculatedData.ReportGroups)
            {
                // Incremented before use, so groups are numbered from 1; three groups get indexes
                // 1, 2 and 3.
                csi++;
                var grpReport = IocManager.Instance.Resolve<IResidentLowActivityReportGroup>();
                grpReport.Index = csi;
                foreach (var alertInfo in infoGroup.pInfGroup)
                {
                    var info = IocManager.Instance.Resolve<IResidentLowActivityReportGroupInfo>();
                    info.RuleId = alertInfo.iReportRuleId;
                    info.RuleType = alertInfo.sReportRuleLbl;
                    // The doubled braces in the format produce a literal "#{c}" prefix, so a label
                    // L is translated from the key "#{c}L".
                    info.RuleTypeDescription = String.Format("#{{c}}{0}", alertInfo.sReportRuleLbl).ToADLTranslatedStr(ResourceType.ReportRules);
                    info.RuleGrade = alertInfo.iReportRuleGrd;
                    info.ReportDate = alertInfo.sReportRuleDt;
                    info.RuleText = alertInfo.sReportRuleInf;
                    // A doubled "#{c}#{c}" marker in the rule text is collapsed to one before
                    // translation, while RuleText keeps the raw text.
                    info.RuleDefaultTranslation = alertInfo.sReportRuleInf.Replace("#{c}#{c}", "#{c}").ToADLTranslatedStr(ResourceType.ReportRules);
                    info.Period = alertInfo.sReportPriodLbl;
                    // Uses the same key form as the rule type description, built from the period
                    // label.
                    info.PeriodDefaultTranslation = String.Format("#{{c}}{0}", alertInfo.sReportPriodLbl).ToADLTranslatedStr(ResourceType.ReportRules);
                    info.PeriodHours = alertInfo.sReportPriodHrs;
                    info.ActivityDeviceType = alertInfo.sReportActvtLbl;
                    info.Severity = alertInfo.Server;
                    grpReport.Add(info);
                }
                pResLowActReport.Add(grpReport);
            }

            return pResLowActReport;
        }
    }
}
