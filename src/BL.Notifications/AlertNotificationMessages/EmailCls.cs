/*
 * Builds and sends alert e-mails for a panel, with one localized body for each recipient language.
 * FillAdresses must run first: it fills recipientsTo with culture names mapped to address lists,
 * taken from the base class and from every registered IMailRecipientsExtension. send then walks
 * that dictionary and switches CultureInfo for each language. It calls CreateBody, which picks the
 * template, fills an EmailData from the alert fields, strips lines for empty values and maps the
 * data into currentTemplate, and then mails each address on its own. Messages that fail with SMTP
 * errors are queued, and RetryProcess resends them; currentTemplate and currentMailMessage carry
 * state between these steps.
 */
using System.Collections.Generic;
using BL.Notifications.Utils;
using System.Net.Mail;
using WeR.Infrastructure.Interfaces.Translations;
using WeR.Infrastructure.Enums.AdlEventModel;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.Enums;
using ADLResources;
using WeR.Infrastructure.Enums.Resources;
using WeR.Infrastructure.Interfaces.Alerts;
using WeR.Infrastructure.Interfaces.Extensions;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.TimeZone;
using WeR.Infrastructure.Interfaces.TimeZone;
using LORRITOR.Zeus.Core.Model.Enums;
using WeR.Infrastructure;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Constants;

using WeR.Infrastructure.Enums.AdlEventModel.EventData;

namespace BL.Notifications.AlertNotificationMessages
{
    /// <summary>
    /// Reads inherited state (CultureInfo, _parameter, _sType, _dDt, _sDeviceLabel, _sSeverity,
    /// CpId, PanelId) while filling the template. send overwrites CultureInfo for each recipient
    /// language before every CreateBody call, so each body is rendered in that language.
    /// </summary>
    public class EmailCls : MessageBase
    {
        /// <summary>
        /// Selects which logger call LogEmail makes: Info writes a normal entry, and Error writes
        /// an error entry that carries the exception.
        /// </summary>
        public enum ErrorLevel
        {
            Info,
            Error
        }

        /// <summary>
        /// A separate mail logger, used in this class only when GetAlertName produces an empty
        /// name.
        /// </summary>
        readonly Logger _loggerMail = new Logger(typeof(EmailCls), WeRLogicalUnit.AdlMail);
        /// <summary>
        /// Keys are culture names passed to the CultureInfo constructor in send, and values are the
        /// addresses that get the e-mail in that language. FillAdresses replaces the whole
        /// dictionary on each call.
        /// </summary>
        private Dictionary<string, List<string>> recipientsTo = new Dictionary<string, List<string>>();
        /// <summary>
        /// Used only to translate the time-zone name for the two time-zone change alert types.
        /// </summary>
        private readonly ITimeZoneServiceDataAccess _timeZoneServiceDataAccess=IocManager.Instance.Resolve<ITimeZoneServiceDataAccess>();
        /// <summary>
        /// Its service package result decides whether the Pro or the family last-location lookup
        /// fills the body.
        /// </summary>
        private IPanelsDataManagerAdl _panelsDal = IocManager.Instance.Resolve<IPanelsDataManagerAdl>();
        /// <summary>
        /// Used to turn a mobile application id from the alert attributes into a phone number.
        /// </summary>
        private IDevicesDataManagerAdl _devMgr = IocManager.Instance.Resolve<IDevicesDataManagerAdl>();

        #region Translations
        /// <summary>
        /// Gets the string.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>
        /// the value for the resource.
        /// </returns>
        [WeRStateLogger]
        private string GetString(string key, System.Globalization.CultureInfo ci, string secondaryKey = null, int? vendorId = default, int? servicePackageId = default)
        {
            // Forwards to the inherited overload with EMAIL_TEMPLATES as the entity type, so every
            // text here comes from the e-mail template resources. secondaryKey, vendorId and
            // servicePackageId narrow the lookup when they are given.
            return GetString(key, ci, ResourceLocalizedEntityTypesEnum.EMAIL_TEMPLATES, secondaryKey, vendorId, servicePackageId);
        }
        #endregion

        /// <summary>
        /// Must run before send, which iterates only recipientsTo. int.Parse throws FormatException
        /// when sCpId is not numeric, and then no recipients are set.
        /// </summary>
        [WeRStateLogger]
        public void FillAdresses(string sCpId, E_AlertType sType, IAlertMsg alertMsg = null)
        {
            int panelId = int.Parse(sCpId);
            var logicalFromAlert=GetLogicalEventFromAlert(alertMsg);
            // The base list is the starting point and replaces any earlier recipients.
            recipientsTo = FillAdressesBase(panelId, MessageTypesEnum.EMAIL, logicalFromAlert);

            // Adding recepients from external callback
            var recepientCallbacks = IocManager.Instance.ResolveAll<IMailRecipientsExtension>();

            // Each extension's dictionary is merged by culture key: new keys are added and
            // existing lists are extended with AddRange, so an address returned twice is mailed
            // twice. Example: base {"en-US":[a]} plus a callback giving {"en-US":[b],"fr-FR":[c]}
            // yields {"en-US":[a,b],"fr-FR":[c]}.
            foreach (var callback in recepientCallbacks)
            {
                var callbackRecepients = callback.GetMailRecipients(panelId, sType, alertMsg);
                foreach (var kvp in callbackRecepients)
                {
                    if (!recipientsTo.ContainsKey(kvp.Key))
                    {
                        recipientsTo.Add(kvp.Key, new List<string>());
                    }
                    recipientsTo[kvp.Key].AddRange(kvp.Value);
                }
            }
        }

        /// <summary>
        /// Called by send once per language, after CultureInfo is set. The result is the subject
        /// and body held in currentTemplate. Any failure is logged and rethrown.
        /// </summary>
        [WeRStateLogger]
        protected override void CreateBody(IAlertMsg alertMsg)
        {
            try
            {
                var userDbData = NotificationsDataAccess.GetUserNotificationDbDataDto(alertMsg.panelAccount);
                // Known room names in _parameter are replaced by their translation before
                // _parameter is used as a format argument below.
                _parameter = TranslateDeviceName(_parameter);
                // The template is chosen for the current culture, vendor and service package, and
                // is stored in currentTemplate.
                currentTemplate = GetTemplate("alert", alertMsg);
                // Prefix that marks time tokens inside the pipe-separated _parameter read by
                // GetAlertName.
                var eventTimeLiteralFlag = "#{t}";

                #region "body"
                EmailData cnd = new EmailData();
                // Ampersands are stripped from the vendor name before it goes into the subject and
                // body.
                cnd.SVendNm = userDbData.GetVendName(CultureInfo.Name).Replace("&", "");
                cnd.EmailSProvider = userDbData.Vendor.ServiceProviderEmail;
                cnd.SUser = userDbData.GetPatientName();

                // The subject resource is formatted with {0} as the vendor name and {1} as the
                // patient name.
                currentTemplate.Subject = string.Format(GetString("label_subject", CultureInfo,
                    vendorId: alertMsg.VendorId, servicePackageId: alertMsg.ServicePackage.Id), cnd.SVendNm, cnd.SUser);
                #region alert name
                cnd.sDeviceLabel = _sDeviceLabel;
                // The translated label is kept in cnd.sDeviceLabel; several cases below pass the
                // raw _sDeviceLabel instead, so their text shows the untranslated label.
                ADLResources.AdlTranslator adlTranslator = new AdlTranslator(cnd.sDeviceLabel, ResourceType.DEVICE,
                    CultureInfo, null);
                cnd.sDeviceLabel = adlTranslator.Translate();

                bool setSendDateFlag = true;//For alerts without event datetime (E_ALERT_TYPE_LMTED_ACTN_DUR && E_ALERT_TYPE_LMTED_ACTN_RST)

                // Each case fills SAlertName from a resource key and its format arguments. An
                // alert type without a case leaves SAlertName as EmailData holds it.
                switch (_sType)
                {
                    case E_AlertType.E_ALERT_TYPE_ACTVT:
                        cnd.SAlertName = GetString("E_ALERT_TYPE_ACTVT", CultureInfo);
                        break;
                    case E_AlertType.E_ALERT_TYPE_INACTVT:
                        // {0} is the patient name, and {1} is "his" when the resident's Gender is
                        // Male and "her" in every other case.
                        cnd.SAlertName = string.Format(GetString("E_ALERT_TYPE_INACTVT", CultureInfo), cnd.SUser, userDbData.Resident.Gender == GenderType.Male ? GetString("label_his", CultureInfo) : GetString("label_her", CultureInfo));
                        break;
                    case E_AlertType.E_ALERT_TYPE_Management_Access:
                        // GetAlertName builds the name from the pipe-separated _parameter, which
                        // carries the resource key and its arguments.
                        cnd.SAlertName = GetAlertName(eventTimeLiteralFlag);
                        break;
                    case E_AlertType.E_ALERT_TYPE_Management_Reset:
                        cnd.SAlertName = GetAlertName(eventTimeLiteralFlag);
                        break;
                    case E_AlertType.E_ALERT_TYPE_LMTED_ACTN_OCCURRED:
                        // The activation duration attribute becomes the secondary key that chooses
                        // a text variant. The null-conditional chain yields a null key when the
                        // message, its attributes or the attribute is missing.
                        var activationDurationMsg = alertMsg?.AlertAttributes?.TryGetAttributeByType(AlertAttributeTypeEnum.ACTIVATION_DURATION);
                        var activationDuration = activationDurationMsg?.Value;
                        cnd.SAlertName = string.Format(GetString("E_ALERT_TYPE_LMTED_ACTN_DUR", CultureInfo, activationDuration), _dDt, cnd.SUser, _parameter, _parameter);
                        setSendDateFlag = false;
                        break;
                    case E_AlertType.E_ALERT_TYPE_PANIC_RESET:
                        cnd.SAlertName = GetString("E_ALERT_TYPE_PANIC_RST", CultureInfo);
                        break;
                    case E_AlertType.E_ALERT_TYPE_MOTN:
                        cnd.SAlertName = string.Format(GetString("E_ALERT_TYPE_WT_LKG", CultureInfo), _dDt, cnd.SUser, _parameter, _sDeviceLabel);
                        break;
                    case E_AlertType.E_ALERT_TYPE_MOTN_RESET:
                        cnd.SAlertName = string.Format(GetString("E_ALERT_TYPE_WT_LKG_RST", CultureInfo), _dDt, cnd.SUser, _parameter, _sDeviceLabel);
                        break;
                    case E_AlertType.E_ALERT_TYPE_SMOKE:
                        cnd.SAlertName = string.Format(GetString("E_ALERT_TYPE_SMOKE", CultureInfo), _dDt, cnd.SUser, _parameter, _sDeviceLabel);
                        break;
                    case E_AlertType.E_ALERT_TYPE_SMOKE_RESET:
                        cnd.SAlertName = string.Format(GetString("E_ALERT_TYPE_SMOKE_RST", CultureInfo), _dDt, cnd.SUser, _parameter, _sDeviceLabel);
                        break;
                    case E_AlertType.EV_ALERT_INSTALLATOR_ACCESS_MASTER_PIN:
                        cnd.SAlertName = string.Format(GetString(E_AlertType.EV_ALERT_INSTALLATOR_ACCESS_MASTER_PIN.ToString(), CultureInfo), _dDt, cnd.SUser, _parameter, _sDeviceLabel);
                        break;
                    case E_AlertType.EV_ALERT_INSTALLATOR_ACCESS_USER_PIN:
                        cnd.SAlertName = string.Format(GetString(E_AlertType.EV_ALERT_INSTALLATOR_ACCESS_USER_PIN.ToString(), CultureInfo), _dDt, cnd.SUser, _parameter, _sDeviceLabel);
                        break;
                    case E_AlertType.E_ALERT_TYPE_PANIC:
                        cnd.SAlertName = string.Format(GetString("E_ALERT_TYPE_PANIC", CultureInfo), _parameter, _sDeviceLabel);
                        break;
                    case E_AlertType.E_ALERT_TYPE_Application_Panic:
                        cnd.SAlertName = string.Format(GetString("E_ALERT_TYPE_Application_Panic", CultureInfo), _parameter, _sDeviceLabel);

                        break;
                    case E_AlertType.E_ALERT_TYPE_LMTED_ACTN_RST:
                        // The numeric value of the device type, as a string, is the secondary key.
                        // The format arguments are, in order, user, parameter, event time and
                        // user.
                        var deviceType = alertMsg == null ? null : ((int)alertMsg.DeviceType).ToString();
                        cnd.SAlertName = string.Format(GetString("E_ALERT_TYPE_LMTED_ACTN_RST", CultureInfo, deviceType), cnd.SUser, _parameter, _dDt, cnd.SUser);
                        setSendDateFlag = false;
                        break;
                    case E_AlertType.E_ALERT_TYPE_AC_POWER_FAIL:
                        cnd.SAlertName = GetString("E_ALERT_TYPE_AC_POWER_FAIL", CultureInfo);
                        break;
                    case E_AlertType.E_ALERT_TYPE_AC_POWER_RESTORE:
                        cnd.SAlertName = GetString("E_ALERT_TYPE_AC_POWER_RESTORE", CultureInfo);
                        break;
                    case E_AlertType.E_ALERT_TYPE_AC_POWER_FAIL_PERIPHERAL:
                        cnd.SAlertName = GetString("E_ALERT_TYPE_Ac_Power_Fail_Peripheral", CultureInfo);
                        break;
                    case E_AlertType.E_ALERT_TYPE_AC_POWER_RESTORE_PERIPHERAL:
                        cnd.SAlertName = GetString("E_ALERT_TYPE_Ac_Power_Restored_Peripheral", CultureInfo);
                        break;
                    case E_AlertType.E_ALERT_TYPE_COMMUNICATION_FAULT:
                        cnd.SAlertName = string.Format(
                            GetString("E_ALERT_TYPE_COMMUNICATION_FAULT", CultureInfo), cnd.sDeviceLabel);
                        break;
                    case E_AlertType.E_ALERT_TYPE_COMMUNICATION_FAULT_RST:
                        cnd.SAlertName = string.Format(
                            GetString("E_ALERT_TYPE_COMMUNICATION_FAULT_RST", CultureInfo),cnd.sDeviceLabel);
                        break;
                    case E_AlertType.E_ALERT_TYPE_LOW_BATTARY:
                        cnd.SAlertName = string.Format(GetString("E_ALERT_TYPE_LOW_BATTARY", CultureInfo), cnd.sDeviceLabel);
                        break;
                    case E_AlertType.E_ALERT_TYPE_LOW_BATTARY_RST:
                        cnd.SAlertName = string.Format(GetString("E_ALERT_TYPE_LOW_BATTARY_RST", CultureInfo),cnd.sDeviceLabel);
                        break;
                    case E_AlertType.E_ALERT_TYPE_SUPERVISION_LOST:
                        cnd.SAlertName = string.Format(GetString("E_ALERT_TYPE_SUPERVISION_LOST",CultureInfo), cnd.sDeviceLabel);
                        break;
                    case E_AlertType.E_ALERT_TYPE_SUPERVISION_RST:
                        cnd.SAlertName = string.Format(GetString("E_ALERT_TYPE_SUPERVISION_RST", CultureInfo),cnd.sDeviceLabel);
                        break;
                    case E_AlertType.E_ALERT_TYPE_TAMPER:
                        cnd.SAlertName = string.Format(GetString("E_ALERT_TYPE_TAMPER", CultureInfo), cnd.sDeviceLabel);
                        break;
                    case E_AlertType.E_ALERT_TYPE_TAMPER_RST:
                        cnd.SAlertName = string.Format(GetString("E_ALERT_TYPE_TAMPER_RST",CultureInfo), cnd.sDeviceLabel);
                        break;
                    case E_AlertType.E_ALERT_TYPE_FALL:
                        cnd.SAlertName = string.Format(GetString("E_ALERT_TYPE_Fall_Detected", CultureInfo), cnd.sDeviceLabel);
                        break;
                    case E_AlertType.E_ALERT_TYPE_DWL_FAIL:
                        // The parameter text is used verbatim as the alert name.
                        cnd.SAlertName = _parameter;
                        break;
                    case E_AlertType.E_ALERT_TYPE_SYSTM_UPDATE:
                        cnd.SAlertName = GetString("E_ALERT_TYPE_SYSTM_UPDATE", CultureInfo);
                        break;
                    case E_AlertType.E_ALERT_TYPE_CHECK_OUT:
                        cnd.SAlertName = string.Format(GetString("E_ALERT_TYPE_CHECKOUT_RST", CultureInfo), _dDt, cnd.SUser, _parameter, _parameter);
                        break;
                    case E_AlertType.E_ALERT_MISSING_PANEL_TIME_ZONE:
                        cnd.SAlertName = GetString("E_ALERT_TYPE_Missing_Time_Zone_in_Panel", CultureInfo);
                        break;
                    case E_AlertType.EV_ALERT_PANEL_TIMEZONE_CHANGE_SERVER_REQUEST:
                    case E_AlertType.EV_ALERT_PANEL_TIMEZONE_CHANGE_PANEL_UPDATE:
                        int timeZoneId;
                        // A non-numeric parameter falls back to id 0, which is still looked up.
                        if (!int.TryParse(_parameter, out timeZoneId))
                        {
                            timeZoneId = 0;
                        }

                        TimeZoneDto timeZoneDto = _timeZoneServiceDataAccess.GetTimeZoneTranslation(timeZoneId, CultureInfo.Name);
                        // Both time-zone alert types use their enum name as the resource key, with
                        // {0} as the translated time-zone name.
                        cnd.SAlertName = string.Format(GetString(_sType.ToString(), CultureInfo), timeZoneDto.Name);
                        break;
                    case E_AlertType.EV_COMMUNICATION_CHANNEL_FAULT:
                        // A SpecificEvent of another type throws InvalidCastException here; the
                        // outer catch logs it and rethrows it.
                        var commData =
                            (IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT)alertMsg.SpecificEvent;
                        cnd.SAlertName = string.Format(
                            GetString("E_ALERT_TYPE_COMMUNICATION_CHANNEL_FAULT", CultureInfo),
                            commData.Channel.ToString(),
                            commData.Reason.ToString(),
                            commData.TimeSinceFailure.ToString());
                        break;
                    case E_AlertType.EV_COMMUNICATION_CHANNEL_FAULT_RESTORE:
                        var commRestoreData =
                            (IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT_RESTORE)alertMsg.SpecificEvent;
                        cnd.SAlertName = string.Format(
                            GetString("E_ALERT_TYPE_COMMUNICATION_CHANNEL_FAULT_RESTORE", CultureInfo),
                            commRestoreData.Channel.ToString());
                        break;
                    case E_AlertType.EV_FW_CONFIG_ERROR:
                        cnd.SAlertName = GetString("PUSH_CONFIG_FAILED", CultureInfo);
                        break;
                    // The door and room open-too-long types share the pipe-separated parameter
                    // form read by GetAlertName.
                    case E_AlertType.E_ALERT_TYPE_LE:
                    case E_AlertType.E_ALERT_FRIDGE_DOOR_HAS_OPENED_TOO_LONG:
                    case E_AlertType.E_ALERT_FRONT_DOOR_HAS_OPENED_TOO_LONG:
                    case E_AlertType.E_ALERT_BATHROOM_HAS_OPENED_TOO_LONG:
                    case E_AlertType.E_ALERT_RESTROOM_HAS_OPENED_TOO_LONG:
                    case E_AlertType.E_ALERT_LIVING_ROOM_HAS_OPENED_TOO_LONG:
                    case E_AlertType.E_ALERT_DINING_ROOM_HAS_OPENED_TOO_LONG:
                        cnd.SAlertName = GetAlertName(eventTimeLiteralFlag);
                        break;
                    case E_AlertType.E_ALERT_TYPE_ABOVE_MAXIMAL_TEMPERATURE:
                        // += appends the formatted text to whatever SAlertName already holds.
                        cnd.SAlertName += string.Format(GetString(E_AlertType.E_ALERT_TYPE_ABOVE_MAXIMAL_TEMPERATURE.ToString(), CultureInfo), _parameter);
                        break;
                    case E_AlertType.E_ALERT_TYPE_TEMPERATURE_RESTORE:
                        cnd.SAlertName += string.Format(GetString(E_AlertType.E_ALERT_TYPE_TEMPERATURE_RESTORE.ToString(), CultureInfo), _parameter);
                        break;
                    case E_AlertType.E_ALERT_TYPE_BELOW_MINIMAL_TEMPERATURE:
                        cnd.SAlertName += string.Format(GetString(E_AlertType.E_ALERT_TYPE_BELOW_MINIMAL_TEMPERATURE.ToString(), CultureInfo), _parameter);
                        break;
                    case E_AlertType.E_ALERT_TYPE_TEMPERATURE_OUT_OF_RANGE:
                        var temperatureTemplate = GetString(E_AlertType.E_ALERT_TYPE_TEMPERATURE_OUT_OF_RANGE.ToString(), CultureInfo);
                        // {0} is the raw device label, {1} the raw severity code and {2} the
                        // parameter.
                        cnd.SAlertName += string.Format(temperatureTemplate, _sDeviceLabel, _sSeverity, _parameter);
                        break;
                    case E_AlertType.E_ALERT_TYPE_BED_EXIT:
                    case E_AlertType.E_ALERT_TYPE_NIGHT_ACTIVITY:
                    case E_AlertType.E_ALERT_TYPE_LATE_WAKE_UP:
                    case E_AlertType.E_ALERT_TYPE_NO_MEAL_PREPARATION:
                    case E_AlertType.E_ALERT_TYPE_LONG_BATHROOM_STAY:
                    case E_AlertType.E_ALERT_TYPE_NOT_RETURNED_HOME:
                        // Vendor and service package are passed as default explicitly, so the
                        // generic text for the type is used.
                        cnd.SAlertName = GetString(_sType.ToString(), CultureInfo, vendorId: default, servicePackageId: default);
                        break;
                    case E_AlertType.E_ALERT_TYPE_NONE:
                        // The parameter alone becomes the alert name.
                        cnd.SAlertName += _parameter;
                        break;
                    case E_AlertType.EV_ALERT_EMPTY_BATTERY_ENTRY_PHYSICAL_SENSOR:
                        cnd.SAlertName = string.Format(GetString("E_ALERT_TYPE_Empty_Battery", CultureInfo), cnd.sDeviceLabel);
                        break;
                    case E_AlertType.EV_ALERT_EMPTY_BATTERY_ENTRY_PERIPHERAL_SENSOR:
                        cnd.SAlertName = string.Format(GetString("E_ALERT_TYPE_Empty_Battery_Peripheral", CultureInfo), cnd.sDeviceLabel);
                        break;
                    case E_AlertType.E_ALERT_EMPTY_BATTERY_RESTORE_PHYSICAL_SENSOR:
                        cnd.SAlertName = string.Format(GetString("E_ALERT_TYPE_Battery_Restored", CultureInfo), cnd.sDeviceLabel);
                        break;
                    case E_AlertType.E_ALERT_EMPTY_BATTERY_RESTORE_PERIPHERAL_SENSORS:
                        cnd.SAlertName = string.Format(GetString("E_ALERT_TYPE_Battery_Restored_Peripheral", CultureInfo), cnd.sDeviceLabel);
                        break;
                    case E_AlertType.E_ALERT_PULL_WASP:
                    case E_AlertType.E_ALERT_PUSH_ON_WAIST:
                    case E_AlertType.E_ALERT_MOUTH_TOUCH_WASP:
                    case E_AlertType.E_ALERT_NASZAL_TOUCH_WASP:
                    case E_AlertType.E_ALERT_HEART_RATE_WASP:
                    case E_AlertType.E_ALERT_SKIN_CONDUCTIVE_WASP:
                        cnd.SAlertName = GetString(_sType.ToString(), CultureInfo);
                        break;
                }


                #endregion

                // When the flag is set, the timestamp is the "label_at" text plus the date in the
                // culture's general pattern. If formatting throws, the error is logged and
                // Timestamp stays unset. When the flag is cleared, Timestamp is a single space.
                if (setSendDateFlag)
                {
                    try
                    {
                        cnd.Timestamp = string.Format("{0} {1}", GetString("label_at", CultureInfo), getDate(_dDt, CultureInfo));
                    }
                    catch (Exception e)
                    {
                        logger.Error(e, "Error formatting mail date " + cnd.Timestamp + " for culture " + CultureInfo.ToString());
                    }
                }
                else
                {
                    cnd.Timestamp = " ";
                }

                // Severity is translated only when it is non-blank, with the severity code itself
                // used as the resource key.
                if (_sSeverity != null && _sSeverity.Trim() != string.Empty)
                {
                    cnd.SSeverity = GetString(_sSeverity, CultureInfo);
                }

                // Panels on the Pro package use the Pro last-location lookup; every other package
                // uses the family lookup.
                if (_panelsDal.GetPanelServicePackage(PanelId) == PanelServicePackages.Pro)
                {
                    cnd.SlastLoc = NotificationsDataAccess.GetLastLocationPro(int.Parse(CpId), CultureInfo);
                }
                else
                {
                    cnd.SlastLoc = NotificationsDataAccess.GetLastLocationFamily(int.Parse(CpId), CultureInfo);
                }

                if (alertMsg != null)
                {
                    cnd.SAccount = alertMsg.panelAccount;
                    
                    // A phone number is added only for mobile alerts that carry a MOBILE_ID
                    // attribute.
                    if (alertMsg.IsMobile())
                    {
                        var mobileAppId = alertMsg.AlertAttributes.TryGetAttributeByType(AlertAttributeTypeEnum.MOBILE_ID);
                        if (mobileAppId != null)
                        {
                            var mobileAppIdValue = mobileAppId.Value;
                            cnd.SMobileNumber = _devMgr.GetMobileApplicationPhoneNumberByMobileId(mobileAppIdValue);
                        }
                    }
                }

                cnd.AtHome = $"{GetString("label_LastLocation", CultureInfo)}:";

                // For LE alerts, only the text before the first match of the translated "label_at"
                // is kept, and that text is used as a regular-expression pattern. Example:
                // "Kitchen at 10:00" with label_at " at " becomes "Kitchen". The label also
                // switches to the not-at-home text.
                if (_sType == E_AlertType.E_ALERT_TYPE_LE)
                {
                    cnd.SlastLoc = Regex.Split(cnd.SlastLoc, GetString("label_at", CultureInfo))[0];
                    cnd.AtHome = $"{GetString("label_notAtHome", CultureInfo)}:";
                }

                cnd.Address = userDbData.Resident.Address;
                cnd.PhoneAtHome = userDbData.Resident.HomePhoneNumber;
                // Marker lines are removed before MapTemplate runs, because after mapping the
                // markers are no longer in the body. The severity line is removed from every body,
                // whatever SSeverity holds.
                currentTemplate.Body = RemoveLineContainingString(currentTemplate.Body, "#?SSeverity?#");
                if (string.IsNullOrWhiteSpace(cnd.PhoneAtHome))
                    currentTemplate.Body = RemoveLineContainingString(currentTemplate.Body, "#?PhoneAtHome?#");

                cnd.SLocation = GetLocationNotification(CpId, _sType, alertMsg, ResourceLocalizedEntityTypesEnum.EMAIL_TEMPLATES);
                if (string.IsNullOrWhiteSpace(cnd.SLocation))
                    currentTemplate.Body = RemoveLineContainingString(currentTemplate.Body, "#?SLocation?#");
                cnd.SAppLink = GetAppLink(CpId, ResourceLocalizedEntityTypesEnum.EMAIL_TEMPLATES);
                if (string.IsNullOrWhiteSpace(cnd.SAppLink))
                    currentTemplate.Body = RemoveLineContainingString(currentTemplate.Body, "#?SAppLink?#");

                if (string.IsNullOrWhiteSpace(cnd.SAccount))
                {
                    currentTemplate.Body = RemoveLineContainingString(currentTemplate.Body, "#?SAccount?#");
                }

                if (string.IsNullOrWhiteSpace(cnd.SMobileNumber))
                {
                    currentTemplate.Body = RemoveLineContainingString(currentTemplate.Body, "#?SMobileNumber?#");
                }

                // Mapping runs last, after every empty-value line has been stripped.
                new PropertyMapper(cnd).MapTemplate(currentTemplate);
                #endregion
            }
            catch (Exception e)
            {
                // Rethrowing lets send record the failure and skip this language's recipients.
                logger.Error(e, "Error creating mail body for sType=" + _sType.ToString());
                throw;
            }
        }

        /// <summary>
        /// Removes the whole line that holds the first occurrence of find, together with the
        /// newline before it. Example with Environment.NewLine as \r\n: "A\r\nB #?X?# C\r\nD" gives
        /// stringTill "A\r\nB " (lastNewLine 1) and stringFrom " C\r\nD" (firstNewLine 2), so the
        /// result is "A" + "\r\nD" = "A\r\nD".
        /// </summary>
        [WeRStateLogger]
        private string RemoveLineContainingString(string orig, string find)
        {
            string modified = orig;
            int findIndex = modified.IndexOf(find);
            if (findIndex >= 0)
            {
                string stringTill = modified.Substring(0, findIndex);
                string stringFrom = modified.Substring(findIndex + find.Length);
                int lastNewLine = stringTill.LastIndexOf(Environment.NewLine);
                int firstNewLine = stringFrom.IndexOf(Environment.NewLine);
                // When the marker is on the first line, everything before it is dropped.
                if (lastNewLine == -1)
                    lastNewLine = 0;
                // When the marker is on the last line, everything after it is dropped.
                if (firstNewLine == -1)
                    firstNewLine = stringFrom.Length;
                modified = stringTill.Substring(0, lastNewLine) + stringFrom.Substring(firstNewLine);
            }
            return modified;
        }

        /// <summary>
        /// _parameter has the form key|arg1|arg2…; the first element is a resource key and the rest
        /// become {0}, {1} and so on. Example: "KEY|#{t}10:30|#{c}FrontDoor" turns token 1 into the
        /// culture's short "t" time and token 2 into the FRONT_DOOR translation, and then formats
        /// KEY's text with those two values.
        /// </summary>
        [WeRStateLogger]
        private string GetAlertName(string timeLiteralFlag)
        {
            string alertName = string.Empty;
            var keysSplitted = _parameter.Split('|').ToList();

            // A single element means no arguments, but the text still goes through string.Format.
            if (keysSplitted.Count == 1)
            {
                alertName = string.Format(GetString(keysSplitted[0], CultureInfo));
            }
            else
            {
                // The loop also visits index 0, so a key that starts with a flag would be
                // rewritten as well.
                for (int i = 0; i < keysSplitted.Count; i++)
                {
                    if (keysSplitted[i].StartsWith(timeLiteralFlag))
                    {
                        var dt = keysSplitted[i].Substring(timeLiteralFlag.Length);
                        DateTime parsedTime;
                        if (System.DateTime.TryParse(dt, out parsedTime))
                        {
                            keysSplitted[i] = parsedTime.ToString("t", CultureInfo);
                        }
                        else
                        {
                            // An unparsable time keeps its text without the prefix.
                            keysSplitted[i] = dt;
                        }
                    }

                    if (keysSplitted[i].StartsWith("#{c}"))
                    {
                        var dt = keysSplitted[i].Substring("#{c}".Length);
                        keysSplitted[i] = TranslateDeviceName(dt);
                    }
                }

                // GetRange skips the key at index 0, so the remaining tokens become the format
                // arguments in order.
                var parameters = keysSplitted.GetRange(1, keysSplitted.Count - 1).ToArray();

                object[] argArray = parameters;
                alertName = string.Format(GetString(keysSplitted[0], CultureInfo), argArray);
            }

            // An empty result is logged through _loggerMail with the parameter, flag and culture.
            // Logging failures are swallowed, and the empty name is still returned.
            if (string.IsNullOrWhiteSpace(alertName))
            {
                try
                {
                    StringBuilder msg = new StringBuilder();
                    msg.AppendLine(string.Format("alertName is empty"));
                    msg.AppendLine(string.Format("_parameter: {0}", _parameter));
                    msg.AppendLine(string.Format("timeLiteralFlag: {0}", timeLiteralFlag));
                    msg.AppendLine(string.Format("CultureInfo: {0}", CultureInfo));
                    _loggerMail.Info(nameof(GetAlertName), msg.ToString());
                }
                catch { }
            }

            return alertName;
        }

        /// <summary>
        /// Matches a fixed set of room names after trimming and maps each to its resource key, so "
        /// FrontDoor " yields the FRONT_DOOR text. Any other input is returned unchanged, without
        /// trimming.
        /// </summary>
        [WeRStateLogger]
        private string TranslateDeviceName(string deviceType)
        {
            string translatedValue;
            switch (deviceType.Trim())
            {
                case "FridgeDoor":
                    translatedValue = string.Format(GetString("FRIDGE_DOOR", CultureInfo));
                    break;
                case "FrontDoor":
                    translatedValue = string.Format(GetString("FRONT_DOOR", CultureInfo));
                    break;
                case "Bedroom":
                    translatedValue = string.Format(GetString("BEDROOM_SENSOR", CultureInfo));
                    break;
                case "Restroom":
                    translatedValue = string.Format(GetString("TOILET_ROOM_SENSOR", CultureInfo));
                    break;
                case "Bathroom":
                    translatedValue = string.Format(GetString("BATHROOM_SENSOR", CultureInfo));
                    break;
                case "LivingRoom":
                    translatedValue = string.Format(GetString("LIVING_ROOM", CultureInfo));
                    break;
                case "DiningRoom":
                    translatedValue = string.Format(GetString("DINING_ROOM", CultureInfo));
                    break;
                default:
                    translatedValue = deviceType;
                    break;
            }

            return translatedValue;
        }

        /// <summary>
        /// ToString with a culture uses that culture's general "G" date and time pattern.
        /// </summary>
        [WeRStateLogger]
        private string getDate(DateTime date, CultureInfo CultureInfo)
        {
            return date.ToString(CultureInfo);
        }

        /// <summary>
        /// Builds the weekday name, the day number and the month/year, separated by spaces, using
        /// he-IL with its calendar set to HebrewCalendar, so the date is shown in the Hebrew
        /// calendar.
        /// </summary>
        public static string GetHebrewJewishDateString(DateTime anyDate)
        {
            StringBuilder sBuilder = new StringBuilder();

            CultureInfo hebrewCulture = CultureInfo.CreateSpecificCulture("he-IL");
            hebrewCulture.DateTimeFormat.Calendar = new HebrewCalendar();

            sBuilder.Append(anyDate.ToString("dddd", hebrewCulture) + " ");   //Day of week
            sBuilder.Append(anyDate.ToString("dd", hebrewCulture) + " ");     //27 
            sBuilder.Append(anyDate.ToString("y", hebrewCulture) ?? "");     //Tammuz 5763

            return sBuilder.ToString();
        }

        /// <summary>
        /// Returns 0 when every language body was built and -1 when any CreateBody call failed or
        /// an unexpected exception escaped. SMTP send failures do not change the result, because
        /// they go to the retry queue.
        /// </summary>
        [WeRStateLogger]
        public int send(IAlertMsg alertMsg)
        {
            int iRes = -1;
            bool bodyFailed = false;
            try
            {
                logger.Info(string.Format("send recipientsTo{0}", recipientsTo.Count), true, logPhase: MethodPhase.MID, message: "send");
                foreach (KeyValuePair<string, List<string>> kvp in recipientsTo)
                {
                    // CultureInfo must be set before CreateBody, because GetTemplate, GetString
                    // and date formatting all read it.
                    CultureInfo = new System.Globalization.CultureInfo(kvp.Key);
                    try
                    {
                        CreateBody(alertMsg);
                    }
                    catch (Exception)
                    {
                        // A failed body skips only this language's addresses; the other languages
                        // are still processed.
                        bodyFailed = true;
                        continue;
                    }

                    logger.Info(string.Format("send kvp.Value.Count{0}", kvp.Value.Count), true, logPhase: MethodPhase.MID, message: "send");
                    // Each address gets its own Send call with a one-element array, so every
                    // recipient receives a separate message.
                    foreach (string sRecipAddr in kvp.Value)
                    {
                        logger.Info(string.Format("send recipient{0}", sRecipAddr), true, logPhase: MethodPhase.MID, message: "send");

                        try
                        {
                            if (currentTemplate != null)
                            {
                                logger.Info(
                                    $"Sending email: {string.Join(",", kvp.Value.ToArray())}\r\nsubject: {currentTemplate.Subject}\r\nbody: {currentTemplate.Body}",
                                    true,
                                    logPhase: MethodPhase.MID,
                                    message: "send");
                            }

                            // HandleMessageCallback stores the built MailMessage in
                            // currentMailMessage, which the log lines and the retry queue below
                            // read.
                            TemplateHandler.Instance.Send(currentTemplate, new string[] { sRecipAddr }, null, null,
                                HandleMessageCallback);

                            logger.Info($"Writing emailEmail ({currentMailMessage.Body}) sent sucessfully to {sRecipAddr}",
                                    true,
                                    logPhase: MethodPhase.MID,
                                    message: "send");

                            LogEmail(ErrorLevel.Info, "Email (" + currentMailMessage.GetHashCode() + ") sent sucessfully to " + sRecipAddr, "");
                        }
                        catch (Exception e)
                        {
                            logger.Info(string.Format("Error occured !!! Sending Email ({1}) while trying to send to recepient: {2} ;{0} exception {3} ", Environment.NewLine, currentMailMessage.GetHashCode(), sRecipAddr, e.ToString()),
                                true,
                                logPhase: MethodPhase.MID,
                                message: "send");
                            // Only SMTP exceptions put the message on the retry queue; other
                            // errors are logged and the message is dropped.
                            if (e is SmtpFailedRecipientsException || e is SmtpException)
                            {

                                LogEmail(ErrorLevel.Error, "Error sending Email id:' " + currentMailMessage.GetHashCode() + " '" + currentMailMessage.Subject + "'. The retry policy begins.",
                                    "'" + currentMailMessage.To + "',cc: '" + currentMailMessage.CC + "', bcc: '" + currentMailMessage.Bcc + "'",
                                    0,
                                    e);

                                AddFailedObjectToQueue(currentMailMessage);
                            }
                            else
                            {
                                logger.Error(e);
                            }
                        }
                        finally
                        {
                            // After every recipient, whether or not the send succeeded, the retry
                            // process starts when the queue holds entries.
                            if (!RetriesListIsEmpty)
                                StartRetryProcess();
                        }
                    }
                }

                iRes = bodyFailed ? -1 : 0;
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
            return iRes;
        }

        /// <summary>
        /// Exceptions raised while logging are caught and logged, so they never propagate into send
        /// or RetryProcess. attempts is 0 for a first try.
        /// </summary>
        [WeRStateLogger]
        private void LogEmail(ErrorLevel level, string message, string recipient, int attempts = 0, Exception ex = null)
        {
            try
            {
                switch (level)
                {
                    case ErrorLevel.Info:
                        logger.Info(nameof(LogEmail), message, this._account, null, "SMTP",
                                this._account, attempts, recipient, ex);
                        break;

                    case ErrorLevel.Error:
                        logger.ErrorWithoutException(nameof(LogEmail), this._account, "SMTP",
                                this._account, attempts, recipient, ex);
                        break;

                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
        }

        /// <summary>
        /// Expects item.ObjectToRetry to be the MailMessage that send queued. Returns true only
        /// when Send completes without an exception. The attempt count logged is Attempts -
        /// RetriesLeft, for example 3 - 2 = 1.
        /// </summary>
        [WeRStateLogger]
        public override bool RetryProcess(RetryObject item)
        {
            // Starts as an empty message, so the catch block can still read its properties when
            // the cast fails.
            MailMessage mailMessageToRetry = new MailMessage();
            bool success = false;
            try
            {
                mailMessageToRetry = (MailMessage)item.ObjectToRetry;
                TemplateHandler.Instance.Send(mailMessageToRetry);
                LogEmail(ErrorLevel.Info, "Email (" + mailMessageToRetry.GetHashCode() + ") sent sucessfully to '" 
                                    + mailMessageToRetry.To + "',cc: '" 
                                    + mailMessageToRetry.CC + "', bcc: '" 
                                    + mailMessageToRetry.Bcc + "'", "");
                success = true;
            }
            catch (Exception e)
            {
                if (e is SmtpFailedRecipientsException || e is SmtpException)
                {
                    LogEmail(ErrorLevel.Error, "Error sending Email id:' " + mailMessageToRetry.GetHashCode() + " ',"+ mailMessageToRetry.Subject+ "'",
                        "'" + mailMessageToRetry.To + "',cc: '" 
                        + mailMessageToRetry.CC + "', bcc: '" 
                        + mailMessageToRetry.Bcc + "'",
                        Attempts - item.RetriesLeft,
                        e);
                }
                else
                {
                    logger.Error(e);
                }
            }

            return success;
        }

        /// <summary>
        /// Holds the template for the language being processed: GetTemplate sets it, CreateBody
        /// fills it and send mails it.
        /// </summary>
        private MailTemplate currentTemplate;
        [WeRStateLogger]
        private MailTemplate GetTemplate(string groupId, IAlertMsg alertMsg)
        {
            // Chosen by group id, culture, vendor and service package; alertMsg and its
            // ServicePackage must be non-null.
            currentTemplate = TemplateHandler.Instance.GetTemplate(groupId, CultureInfo, alertMsg.VendorId, alertMsg.ServicePackage.Id);
            return currentTemplate;
        }

        /// <summary>
        /// Holds the last message handed back by TemplateHandler; send reads it right after Send
        /// returns, for logging and retry queuing.
        /// </summary>
        private MailMessage currentMailMessage = null;
        [WeRStateLogger]
        private void HandleMessageCallback(MailTemplate template, MailMessage message)
        {
            currentMailMessage = message;
        }

    }

}
