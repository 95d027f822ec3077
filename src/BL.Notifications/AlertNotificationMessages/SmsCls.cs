/*
 * Builds a localized SMS alert text and sends it to every phone number registered for a panel,
 * grouped by culture. Send asks GetPhones for a map from culture name to phone numbers. For each
 * culture it sets CultureInfo, restores the saved device label and rebuilds the body through
 * CreateBody, then passes that body to SendSms for each number. A failed or throwing send raises
 * SmsFailed and makes Send report -1. The sBody field is shared state: CreateBody writes it, while
 * Send and RetryProcess read it, so a retry resends whichever culture's body was built last.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ADLResources;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Interfaces.TimeZone;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Sms;

#endregion

namespace BL.Notifications.AlertNotificationMessages
{
    public class SmsCls : MessageBase
    {
        #region events
        /// <summary>
        /// Raised through OnSmsFailed with the phone number whenever a send in Send returns false
        /// or throws; subscribers receive the number in RetriesCompletedEventArgs.
        /// </summary>
        public event EventHandler<RetriesCompletedEventArgs> SmsFailed;
        #endregion

        #region Members

        /// <summary>
        /// Written only by CreateBody, which first resets it to an empty string; Send sends it to
        /// every phone in the current culture group, and RetryProcess resends it as it stands.
        /// </summary>
        protected string sBody;
        /// <summary>
        /// Instance field initializers run before any constructor body, so both services are
        /// resolved from IocManager even when the body-only constructor returns early; this one
        /// supplies time zone names in CreateBody.
        /// </summary>
        private readonly ITimeZoneServiceDataAccess _timeZoneServiceDataAccess = IocManager.Instance.Resolve<ITimeZoneServiceDataAccess>();
        /// <summary>
        /// SendSms uses this sender for every delivery, both from Send and from RetryProcess.
        /// </summary>
        private readonly ISmsMessageSender _smsMessageSender = IocManager.Instance.Resolve<ISmsMessageSender>();
        #endregion Members


        #region Properties

        public string sError { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// The event is raised only when it has subscribers, so a failure without listeners is
        /// silently ignored here.
        /// </summary>
        private void OnSmsFailed(string phone)
        {
            if (SmsFailed != null)
            {
                SmsFailed(this, new RetriesCompletedEventArgs(phone));
            }
        }

        /// <summary>
        /// Passes false, so a normal instance runs StopRetryProcess during construction.
        /// </summary>
        public SmsCls()
            : this(false)
        {
        }

        /// <summary>
        /// A true argument skips StopRetryProcess, for derived types that only need the message
        /// text. Exceptions from StopRetryProcess are logged rather than rethrown, so the object is
        /// still created when that call fails.
        /// </summary>
        protected SmsCls(bool buildMessageBodyOnly)
        {
            if (buildMessageBodyOnly)
            {
                return;
            }
            try
            {
                StopRetryProcess();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "SmsCls Has no database connection");
            }
        }


        /// <summary>
        /// Reads key from the adl_system_texts resources for culture ci, with secondaryKey passed
        /// through. Most callers use the result as a format string, so its placeholders must match
        /// the arguments they supply.
        /// </summary>
        private string GetString(string key, CultureInfo ci, string secondaryKey = null)
        {
            string sRes = ResourceHelper.Instance.GetResource(ci, WeR.Infrastructure.Enums.Resources.ResourceLocalizedEntityTypesEnum.adl_system_texts, key, false, secondaryKey: secondaryKey);

            return sRes;
        }

        /// <summary>
        /// Assembles the body in a fixed order: the notification label with the vendor name, the
        /// related label with the patient name, one alert-specific sentence, an optional location,
        /// the app link, ". ", an optional contact number, and finally removal of carriage returns.
        /// </summary>
        private void CreateBody(IAlertMsg alertMsg, UserNotificationDbDataDto userNotificationDbData)
        {
            sBody = "";
            // Prefix that marks a time value inside the pipe-separated _parameter of appliance
            // alerts; GetAlertName strips it and formats the value as a short time.
            const string sPH = "#{t}";

            try
            {
                var sPatientName = userNotificationDbData.GetPatientName();
                var sVendName = userNotificationDbData.GetVendName(this.CultureInfo.Name);
                var sPhoneProp = userNotificationDbData.Resident.HomePhoneNumber;

                // Ampersands are dropped from the vendor name, so "A&B" becomes "AB" in the text.
                sVendName = sVendName.Replace("&", "");

                sBody = sBody + string.Format(GetString("label_notification", this.CultureInfo), sVendName) + ". ";
                sBody = sBody + string.Format(GetString("label_related", this.CultureInfo), sPatientName) + ". ";
                // Overwrites _sDeviceLabel with a translated text when it is the control panel
                // label. Send restores the original label before each call, so one culture's
                // translation does not carry into the next group.
                _sDeviceLabel = this.ReplaceControlPanelPlaceHolder(this._sDeviceLabel);

                // A failure in the alert sentence, the location or the link appends an error text
                // and is logged here. The trailing ". " and the contact number are still added
                // after it.
                try
                {
                    // Most cases look up a resource key and format it with either _parameter or
                    // _sDeviceLabel as the single argument {0}.
                    switch (_sType)
                    {
                        case E_AlertType.E_ALERT_TYPE_MOTION_DETECTED:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_ACTVT", this.CultureInfo), _parameter);
                            break;
                        case E_AlertType.E_ALERT_TYPE_NO_MOTION_DETECTED:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_INACTVT", this.CultureInfo), _parameter);
                            break;
                        case E_AlertType.E_ALERT_TYPE_PANIC_RESTORE:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_PANIC_RST", this.CultureInfo), _parameter);
                            break;
                        case E_AlertType.E_ALERT_TYPE_PANIC:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_PANIC", this.CultureInfo), _sDeviceLabel);
                            break;
                        case E_AlertType.E_ALERT_TYPE_APPLICATION_PANIC:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_Application_Panic", this.CultureInfo), _sDeviceLabel);
                            break;
                        case E_AlertType.E_ALERT_TYPE_WATER_LEAK:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_WT_LKG", this.CultureInfo), _sDeviceLabel);
                            break;
                        case E_AlertType.E_ALERT_TYPE_WATER_LEAK_RESTORE:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_WT_LKG_RST", this.CultureInfo), _sDeviceLabel);
                            break;
                        case E_AlertType.E_ALERT_TYPE_FIRE:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_SMOKE", this.CultureInfo), _sDeviceLabel);
                            break;
                        case E_AlertType.E_ALERT_TYPE_FIRE_RESTORE:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_SMOKE_RST", this.CultureInfo), _sDeviceLabel);
                            break;
                        case E_AlertType.E_ALERT_TYPE_INSTALLER_ARMED:
                            sBody = sBody + string.Format(GetString(E_AlertType.E_ALERT_TYPE_INSTALLER_ARMED.ToString(), this.CultureInfo), _sDeviceLabel);
                            break;
                        case E_AlertType.E_ALERT_TYPE_INSTALLER_DISARMED:
                            sBody = sBody + string.Format(GetString(E_AlertType.E_ALERT_TYPE_INSTALLER_DISARMED.ToString(), this.CultureInfo), _sDeviceLabel);
                            break;
                        case E_AlertType.E_ALERT_TYPE_AC_POWER_FAIL:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_AC_POWER_FAIL", this.CultureInfo), _sDeviceLabel);
                            break;
                        case E_AlertType.E_ALERT_TYPE_AC_POWER_RESTORE:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_AC_POWER_RESTORE", this.CultureInfo), _sDeviceLabel);
                            break;
                        case E_AlertType.E_ALERT_TYPE_Ac_Power_Fail_Peripheral:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_Ac_Power_Fail_Peripheral", this.CultureInfo), _sDeviceLabel);
                            break;
                        case E_AlertType.E_ALERT_TYPE_Ac_Power_Restored_Peripheral:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_Ac_Power_Restored_Peripheral", this.CultureInfo), _sDeviceLabel);
                            break;
                        case E_AlertType.E_ALERT_TYPE_COMMUNICATION_FAULT:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_COMMUNICATION_FAULT", this.CultureInfo), _sDeviceLabel);
                            break;
                        case E_AlertType.E_ALERT_TYPE_COMMUNICATION_FAULT_RST:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_COMMUNICATION_FAULT_RST", this.CultureInfo), _sDeviceLabel);
                            break;
                        case E_AlertType.E_ALERT_TYPE_LOW_BATTARY:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_LOW_BATTARY", this.CultureInfo), _sDeviceLabel);
                            break;
                        case E_AlertType.E_ALERT_TYPE_LOW_BATTARY_RST:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_LOW_BATTARY_RST", this.CultureInfo), _sDeviceLabel);
                            break;
                        case E_AlertType.E_ALERT_TYPE_TAMPER:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_TAMPER", this.CultureInfo), _sDeviceLabel);
                            break;
                        case E_AlertType.E_ALERT_TYPE_TAMPER_RST:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_TAMPER_RST", this.CultureInfo), _sDeviceLabel);
                            break;
                        case (E_AlertType.E_ALERT_TYPE_LIMITED_ACTIVITY_HOUR):
                            // Only the text before the phrase "In the same room" is kept; for
                            // example, "2 hours In the same room Kitchen" yields "2 hours" after
                            // Trim. Without the phrase, the whole parameter is used.
                            string[] strParameters = Regex.Split(_parameter, "In the same room");
                            // The null-conditional chain turns a missing alertMsg, missing
                            // attributes or a missing sensor label into a null secondary key.
                            var attr = alertMsg?.AlertAttributes?.TryGetAttributeByType(WeR.Infrastructure.Enums.AlertAttributeTypeEnum.SensorLabel);
                            string sensorLbl = attr?.Value;
                            string resLiteralStr = GetString("E_ALERT_TYPE_LMTED_ACTN_DUR", this.CultureInfo, sensorLbl);
                            sBody += string.Format(resLiteralStr, strParameters[0].Trim());
                            break;
                        case (E_AlertType.E_ALERT_TYPE_LIMITED_ACTIVITY_HOUR_RST):
                            // Here alertMsg is dereferenced without a null check, so a null alert
                            // throws and the catch below appends the error text.
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_LMTED_ACTN_RST", this.CultureInfo, alertMsg.DeviceType.ToString()), _parameter);
                            break;
                        case E_AlertType.E_ALERT_TYPE_SUPERVISION_LOST:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_SUPERVISION_LOST", this.CultureInfo), _sDeviceLabel);
                            break;
                        case E_AlertType.E_ALERT_TYPE_SUPERVISION_RESTORE:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_SUPERVISION_RST", this.CultureInfo), _sDeviceLabel);
                            break;
                        case E_AlertType.E_ALERT_TYPE_HEART_MONITOR:
                            // This case and E_ALERT_TYPE_NOTYPE write fixed English text instead
                            // of a resource lookup.
                            sBody = sBody + " E_ALERT_TYPE_HEART_MONITOR " + _parameter + ". ";
                            break;
                        case E_AlertType.E_ALERT_TYPE_FALL_DETECTED:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_Fall_Detected", this.CultureInfo), _sDeviceLabel);
                            break;
                        case E_AlertType.E_ALERT_TYPE_NOTYPE:
                            sBody = sBody + "E_ALERT_TYPE_NOTYPE with _Parameter=" + _parameter;
                            break;
                        case E_AlertType.E_ALERT_TYPE_CHECKOUT_RESTORE:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_CHECKOUT_RST", this.CultureInfo), _sDeviceLabel);
                            break;
                        case E_AlertType.E_ALERT_TYPE_MISSING_ZONE:
                            sBody = sBody + GetString("E_ALERT_TYPE_Missing_Time_Zone_in_Panel", this.CultureInfo);
                            break;

                        // Both alert types carry a time zone id in _parameter; a non-numeric value
                        // falls back to id 0. The translated zone name is formatted into the
                        // resource whose key is the alert type's name.
                        case E_AlertType.E_ALERT_TYPE_TIME_ZONE_CHANGED:
                        case E_AlertType.E_ALERT_TYPE_PANEL_TIME_ISNOTSYNC:
                            {
                                int timeZoneId;
                                if (!int.TryParse(_parameter, out timeZoneId))
                                {
                                    timeZoneId = 0;
                                }

                                var timezoneObject = _timeZoneServiceDataAccess.GetTimeZoneTranslation(timeZoneId,
                                    this.CultureInfo.Name);
                                sBody += string.Format(GetString(this._sType.ToString(), this.CultureInfo), timezoneObject.Name);
                            }
                            break;
                        case E_AlertType.E_ALERT_TYPE_COMMUNICATION_CHANNEL_FAULT:
                            // SpecificEvent must implement the channel fault interface; any other
                            // event type throws InvalidCastException, which the inner catch
                            // handles. Channel, reason and time since failure become arguments
                            // {0}, {1} and {2}.
                            IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT e = (IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT)alertMsg.SpecificEvent;
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_COMMUNICATION_CHANNEL_FAULT", this.CultureInfo), e.Channel.ToString(), e.Reason.ToString(), e.TimeSinceFailure.ToString());
                            break;
                        case E_AlertType.E_ALERT_TYPE_COMMUNICATION_CHANNEL_FAULT_RESTORE:
                            IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT_RESTORE res = (IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT_RESTORE)alertMsg.SpecificEvent;
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_COMMUNICATION_CHANNEL_FAULT_RESTORE", this.CultureInfo), res.Channel.ToString());
                            break;
                        case E_AlertType.E_ALERT_TYPE_LOAD_CONFIG_FAIL:
                            sBody += GetString("PUSH_CONFIG_FAILED", this.CultureInfo);
                            break;

                        #region Appliance events

                        // For every appliance alert, _parameter holds a resource key followed by
                        // pipe-separated arguments, which GetAlertName resolves.
                        case E_AlertType.E_ALERT_TYPE_APPLIANCE:
                        case E_AlertType.E_ALERT_TYPE_APPLIANCE_ON:
                        case E_AlertType.E_ALERT_TYPE_APPLIANCE_OFF:
                        case E_AlertType.E_ALERT_TYPE_APPLIANCE_RUNNING:
                        case E_AlertType.E_ALERT_TYPE_APPLIANCE_EMPTY_NOTIFICATION:
                        case E_AlertType.E_ALERT_TYPE_APPLIANCE_USAGE:
                        case E_AlertType.E_ALERT_TYPE_APPLIANCE_EMPTY_LATE:
                        case E_AlertType.E_ALERT_TYPE_APPLIANCE_RUNNING_LATE:
                        case E_AlertType.E_ALERT_TYPE_APPLIANCE_NOT_IN_USE:
                            sBody += GetAlertName(sPH);
                            break;

                        // These consumption and bill alerts pass three arguments: {0} device
                        // label, {1} severity and {2} parameter.
                        case E_AlertType.E_ALERT_TYPE_POWER_CONSUMPTION:
                            sBody = sBody + string.Format(GetString(this._sType.ToString(), this.CultureInfo), this._sDeviceLabel, this._sSeverity, this._parameter);
                            break;

                        case E_AlertType.E_ALERT_TYPE_ENERGY_CONSUMPTION:
                            sBody = sBody + string.Format(GetString(this._sType.ToString(), this.CultureInfo), this._sDeviceLabel, this._sSeverity, this._parameter);
                            break;

                        case E_AlertType.E_ALERT_TYPE_CUMULATIVE_ENERGY_FOR_PERIOD:
                            sBody = sBody + string.Format(GetString(this._sType.ToString(), this.CultureInfo), this._sDeviceLabel, this._sSeverity, this._parameter);
                            break;

                        case E_AlertType.E_ALERT_TYPE_ESTIMATED_BILL_FOR_PERIOD:
                            sBody = sBody + string.Format(GetString(this._sType.ToString(), this.CultureInfo), this._sDeviceLabel, this._sSeverity, this._parameter);
                            break;

                        #endregion

                        // These types add their resource text as it stands, with no formatting,
                        // using the alert type's name as the key.
                        case E_AlertType.E_ALERT_TYPE_ENTERING_VACATION_MODE:
                        case E_AlertType.E_ALERT_TYPE_LEAVING_VACATION_MODE:
                        case E_AlertType.E_ALERT_TYPE_ADAPTIVATION_PERIOD_COMPLETED:
                        case E_AlertType.E_ALERT_TYPE_ADAPTIVATION_PERIOD_EXTENDED:
                        case E_AlertType.E_ALERT_TYPE_CHANGE_APP_SETTING:
                        case E_AlertType.E_ALERT_TYPE_DRL:
                            sBody += GetString(this._sType.ToString(), this.CultureInfo);
                            break;

                        case E_AlertType.E_ALERT_TYPE_SMART_EVENTS_BASIC_INFO:
                        case E_AlertType.E_ALERT_TYPE_SMART_CONTROL_INSTRUCTIONS:
                        case E_AlertType.E_ALERT_TYPE_CP_ACTIVITY_MONITOR_NORESPONSE:
                        case E_AlertType.E_ALERT_TYPE_SENSOR_ACTIVITY_MONITOR_NORESPONSE:
                        case E_AlertType.E_ALERT_TYPE_SENSOR_ACTIVITY_MONITOR_MISSFIRE:
                        case E_AlertType.E_ALERT_TYPE_SENSOR_ACTIVITY_MONITOR_ACTIVATION:
                            sBody += GetString(this._sType.ToString(), this.CultureInfo);
                            break;

                        case E_AlertType.E_ALERT_TYPE_EMPTY_BATTERY:
                            sBody += string.Format(GetString("E_ALERT_TYPE_Empty_Battery", this.CultureInfo), this._sDeviceLabel);
                            break;

                        case E_AlertType.E_ALERT_TYPE_Empty_Battery_Peripheral:
                            sBody += string.Format(GetString("E_ALERT_TYPE_Empty_Battery_Peripheral", this.CultureInfo), this._sDeviceLabel);
                            break;

                        case E_AlertType.E_ALERT_TYPE_Battery_Restored:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_Battery_Restored", this.CultureInfo), this._sDeviceLabel);
                            break;

                        case E_AlertType.E_ALERT_TYPE_Battery_Restored_Peripheral:
                            sBody = sBody + string.Format(GetString("E_ALERT_TYPE_Battery_Restored_Peripheral", this.CultureInfo), this._sDeviceLabel);
                            break;

                        // Unhandled types get fixed English text naming the type and parameter
                        // instead of a localized sentence.
                        default:
                            sBody = sBody + "Unknown Alert: " + _sType + " with " + _parameter;
                            break;
                    }

                    var location = this.GetLocationNotification(this.CpId, this._sType, alertMsg, WeR.Infrastructure.Enums.Resources.ResourceLocalizedEntityTypesEnum.adl_system_texts);

                    // The location and its closing "." are appended only when a location text
                    // exists.
                    if (!string.IsNullOrEmpty(location))
                    {
                        sBody = sBody + location + ".";
                    }

                    sBody = sBody + this.GetAppLink(this.CpId, WeR.Infrastructure.Enums.Resources.ResourceLocalizedEntityTypesEnum.adl_system_texts);
                }
                catch (Exception ex)
                {
                    sBody = sBody + "ERROR(sms): Can not find text string for message: " + _sType;
                    logger.Error(ex, $"ERROR(sms): Can not find text string for message: {_sType}");
                }
                // Added in every case, including after the inner error text.
                sBody = sBody + ". ";

                #region add contact number

                // The resident's home phone is added, trimmed, only when it is neither null nor
                // blank.
                if (sPhoneProp != null && sPhoneProp.Trim() != string.Empty)
                {
                    sBody = sBody + this.GetString("CONTACT_PHONE_NUMBER", this.CultureInfo) + " " + sPhoneProp.Trim();
                }

                #endregion

                // Only carriage returns are removed; line feeds stay in the text.
                sBody = sBody.Replace("\r", "");
            }
            catch (Exception e2)
            {
                logger.Error(e2, "Error creating sms body for sType=" + this._sType);
            }
        }

        /// <summary>
        /// Loads the user notification data for the alert's panel account each time it is called,
        /// so Send fetches it once for every culture group.
        /// </summary>
        protected override void CreateBody(IAlertMsg alertMsg)
        {
            var userNotificationDbData = NotificationsDataAccess.GetUserNotificationDbDataDto(alertMsg.panelAccount);

            this.CreateBody(alertMsg, userNotificationDbData);
        }

        /// <summary>
        /// Callers see only a boolean: the sender's own result, or false when it throws, with the
        /// failure logged.
        /// </summary>
        private bool SendSms(string phone, string message, Encoding encoding)
        {
            bool isSent;

            try
            {
                isSent = _smsMessageSender.SendWithResponse(phone, message);
            }
            catch (Exception e)
            {
                logger.Error(e, "SendSms", _account, phone, message);
                isSent = false;
            }

            return isSent;
        }

        /// <summary>
        /// ObjectToRetry must hold the phone number as a string; the current sBody is resent to it.
        /// </summary>
        public override bool RetryProcess(RetryObject retryObject) => SendSms((string)retryObject.ObjectToRetry, sBody, Encoding.ASCII);

        /// <summary>
        /// Returns 0 or -1. iRes is reset to 0 before each phone, so a later success can replace an
        /// earlier failure. For example, a failure to A followed by a success to B returns 0, even
        /// though SmsFailed was raised for A.
        /// </summary>
        public int Send(string sCpId, E_AlertType sType, IAlertMsg alertMsg = null)
        {
            int iRes;

            iRes = 0;
            // Saved once because CreateBody may replace _sDeviceLabel with a translation for the
            // current culture.
            var deviceLabel = _sDeviceLabel;
            try
            {
                foreach (var v in GetPhones(sCpId, sType, alertMsg))
                {
                    // The dictionary key is used as a culture name. An unknown name throws,
                    // skipping every remaining group, and the outer catch then returns -1.
                    this.CultureInfo = new CultureInfo(v.Key);
                    _sDeviceLabel = deviceLabel;
                    this.CreateBody(alertMsg);
                    foreach (var phone in v.Value)
                    {
                        // Empty numbers are skipped and leave iRes unchanged.
                        if (string.IsNullOrEmpty(phone))
                        {
                            continue;
                        }
                        // This fixed number is logged and skipped, so no SMS is sent to it.
                        if (phone == "0540000000")
                        {
                            logger.Debug("Send() RALTATOR INTERNAL PHONE NUMBER 0540000000!! Do not send the SMS.");
                            continue;
                        }
                        iRes = 0;
                        bool isSent;
                        try
                        {
                            isSent = this.SendSms(phone, sBody, Encoding.ASCII);

                            if (isSent == false)
                            {
                                this.OnSmsFailed(phone);
                                iRes = -1;
                            }
                        }
                        catch (Exception e1)
                        {
                            logger.Error(e1, "Send() ERROR! sending SMS to phone " + phone);
                            
                            this.OnSmsFailed(phone);
                            iRes = -1;
                        }
                    }
                }

            }
            catch (Exception e)
            {
                logger.Error(e, "Send");
                iRes = -1;
            }

            return iRes;
        }

        /// <summary>
        /// Returns a map from culture name to phone numbers, built by FillAdressesBase for SMS with
        /// the logical event taken from the alert. A non-numeric sCpId makes int.Parse throw, and
        /// Send's outer catch handles that.
        /// </summary>
        private Dictionary<string, List<string>> GetPhones(string sCpId, E_AlertType sType, IAlertMsg alertMsg)
        {
            Dictionary<string, List<string>> dictPhones_CultureInfo;
            int panelId = int.Parse(sCpId);

            var logicalEvent = GetLogicalEventFromAlert(alertMsg);
            dictPhones_CultureInfo = FillAdressesBase(panelId, MessageTypesEnum.SMS, logicalEvent);

            return dictPhones_CultureInfo;

        }

        #endregion

        /// <summary>
        /// Compares the trimmed value case-sensitively with a fixed set of room and door names and
        /// returns the resource of the same name. Any other value is returned untrimmed, as passed
        /// in; for example, " Kitchen " comes back unchanged.
        /// </summary>
        private string TranslateDeviceName(string deviceType)
        {
            string result;

            switch (deviceType.Trim())
            {
                case "FridgeDoor":
                    result = string.Format(GetString("FridgeDoor", this.CultureInfo));
                    break;

                case "FrontDoor":
                    result = string.Format(GetString("FrontDoor", this.CultureInfo));
                    break;

                case "Bedroom":
                    result = string.Format(GetString("Bedroom", this.CultureInfo));
                    break;

                case "Restroom":
                    result = string.Format(GetString("Restroom", this.CultureInfo));
                    break;

                case "Bathroom":
                    result = string.Format(GetString("Bathroom", this.CultureInfo));
                    break;

                case "LivingRoom":
                    result = string.Format(GetString("LivingRoom", this.CultureInfo));
                    break;

                case "DiningRoom":
                    result = string.Format(GetString("DiningRoom", this.CultureInfo));
                    break;

                default:
                    result = deviceType;
                    break;
            }

            return result;
        }

        // Manage multiple parameter.
        // _parameter is a parameters list that is split by "|" character.
        private string GetAlertName(string timeLiteralFlag)
        {
            // Example: "KEY|#{t}14:30|#{c}Bedroom" looks up KEY and formats it with the culture's
            // short time for 14:30 and the translated "Bedroom". A single element is looked up
            // with no arguments.
            string strConvert = string.Empty;
            var aParams = _parameter.Split('|').ToList();

            if (aParams.Count() == 1)
            {
                strConvert = string.Format(this.GetString(aParams[0], this.CultureInfo));
            }
            else
            {
                for (int i = 0; i < aParams.Count; i++)
                {
                    if (aParams[i].StartsWith(timeLiteralFlag))
                    {
                        // The text after the prefix is parsed as a date; if it cannot be parsed,
                        // it is kept without the prefix.
                        string dateVal = aParams[i].Substring(timeLiteralFlag.Length);
                        DateTime timeValue;
                        if (DateTime.TryParse(dateVal, out timeValue))
                        {
                            aParams[i] = timeValue.ToString("t", this.CultureInfo);
                        }
                        else
                        {
                            aParams[i] = dateVal;
                        }
                    }

                    // Translate the device type for languages other than English.
                    if (aParams[i].StartsWith("#{c}"))
                    {
                        // Elements marked with "#{c}" lose the prefix and go through
                        // TranslateDeviceName.
                        var deviceType = aParams[i].Substring("#{c}".Length);
                        aParams[i] = TranslateDeviceName(deviceType);
                    }
                }

                // Every element after the key becomes a format argument. Assigning the string
                // array to object[] makes string.Format take it as the argument list, not as one
                // argument.
                string[] formatParams = aParams.GetRange(1, aParams.Count - 1).ToArray();
                object[] paramArray = formatParams;
                strConvert = string.Format(this.GetString(aParams[0], this.CultureInfo), paramArray);
            }

            return strConvert;
        }

        // display device label for the control panel
        private string ReplaceControlPanelPlaceHolder(string devicelabel)
        {
            string retVal;

            // Only a label equal to the control panel text is replaced, using the TranslationRule
            // translation for the current culture; any other label is returned unchanged.
            if (devicelabel == ResourceHelperExtensions.ToADLStr("CONTROL_PANEL"))
            {
                retVal = ResourceHelperExtensions.ToADLTranslatedStr(devicelabel, ResourceType.TranslationRule, CultureInfo);
            }
            else
            {
                retVal = devicelabel;
            }

            return retVal;
        }
    }
}
