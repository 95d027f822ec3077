/*
 * Holds the shared state and helpers for alert notification messages, while subclasses build the
 * text in CreateBody. Callers first give the panel id, alert type, time, severity, parameter and
 * device label through SetParameters, which also looks up the panel's account. The helpers then
 * use CpId, CultureInfo, the panel's service package and the system parameters stored under
 * "AlertMailTemplate" to add localized location text and an app link. FillAdressesBase returns the
 * recipients from the notifications data access. Each implemented member catches every exception
 * and returns null, 0 or the default instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ADLResources;
using PostSharp.Patterns.Diagnostics;
using PostSharp.Patterns.Model;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Enums.Resources;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Infrastructure.Manager;
using WeR.Infrastructure.Infrastructure.Serialization;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Alerts;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Resources;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.ServicePackages;
using WeR.Infrastructure.SystemParameters;

namespace BL.Notifications.AlertNotificationMessages
{
    public abstract class MessageBase : RetryableObject
    {
        /// <summary>
        /// Each instance resolves these dependencies from the IoC container when it is constructed,
        /// so the container must have them registered before any message is created.
        /// </summary>
        private readonly IPanelsDataManagerAdl _panelsDataManagerAdl = IocManager.Instance.Resolve<IPanelsDataManagerAdl>();
        private readonly IServicePackageDataAccess _servicePackageDataAccess = IocManager.Instance.Resolve<IServicePackageDataAccess>();
        private readonly ISystemParametersManager _systemParametersManager = IocManager.Instance.Resolve<ISystemParametersManager>();
        /// <summary>
        /// Static, so one logger is shared by every message instance of every subclass.
        /// </summary>
        protected static readonly Logger logger = new Logger(typeof(MessageBase), WeRLogicalUnit.Pusher);
        protected readonly INotificationsDataAccess NotificationsDataAccess = IocManager.Instance.Resolve<INotificationsDataAccess>();
        protected MessageBase() : base()
        {
            // Sets the retry settings inherited from RetryableObject: an interval of 5000 and five
            // attempts.
            Interval = 5000;
            Attempts = 5;
        }

        protected int GetLogicalEventFromAlert(IAlertMsg alertMsg)
        {
            try
            {
                // Single throws when the lookup yields zero or several events, so either case, or
                // a failed resolve, ends in the catch and returns 0.
                return IocManager.Instance.Resolve<ILogicalEvents>().GetCpUsrTblLogicalEvent(alertMsg).Single();

            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        private string _cpId;
        [Reference]
        public string CpId
        {
            get
            {
                try
                {
                    return _cpId;
                }
                catch (Exception ex)
                {
                    return default(string);
                }
            }
            set
            {
                try
                {
                    _cpId = value;
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Derived from CpId on each read and never stored. For example, "123" gives 123, while
        /// null, "" or "  " gives 0. A value that is not a number, such as "abc", throws inside
        /// int.Parse and is caught, so it also gives 0.
        /// </summary>
        public int PanelId
        {
            get
            {
                try
                {
                    return string.IsNullOrWhiteSpace(CpId) ? 0 : int.Parse(CpId);
                }
                catch (Exception ex)
                {
                    return default(int);
                }
            }
        }

        private CultureInfo _cultureInfo;
        /// <summary>
        /// Culture used by GetLocationNotification and GetAppLink when they load resources. It is
        /// not set in this class, so a subclass or caller must assign it before those helpers run.
        /// </summary>
        [Reference]
        public CultureInfo CultureInfo
        {
            get
            {
                try
                {
                    return _cultureInfo;
                }
                catch (Exception ex)
                {
                    return default(CultureInfo);
                }
            }
            set
            {
                try
                {
                    _cultureInfo = value;
                }
                catch (Exception ex)
                {
                }
            }
        }
        protected abstract void CreateBody(IAlertMsg alertMsg);

        /// <summary>
        /// Alert details that SetParameters fills in for the subclass to read when it builds the
        /// message body.
        /// </summary>
        protected E_AlertType _sType;
        protected DateTime _dDt;
        protected string _sSeverity;
        protected string _parameter;
        protected string _sDeviceLabel;
        /// <summary>
        /// Account number of the panel, parsed from the panel data manager. It stays 0, or keeps
        /// its earlier value, when the lookup is skipped or fails.
        /// </summary>
        protected int _account;
        public virtual void SetParameters(string sCpId, E_AlertType sType, DateTime dDt, string sSeverity, string parameter, string sDeviceLabel)
        {
            try
            {
                // The plain fields are assigned before the account lookup, so they keep their new
                // values even if parsing or the lookup throws.
                CpId = sCpId;
                _sType = sType;
                _dDt = dDt;
                _sSeverity = sSeverity;
                _parameter = parameter;
                _sDeviceLabel = sDeviceLabel;

                // An empty CpId skips the account lookup. A null CpId passes this check, then
                // int.Parse throws and the exception is swallowed, so _account is left unchanged.
                if (CpId != "")
                {
                    _account = int.Parse(_panelsDataManagerAdl.GetPanelAccountByCpId(int.Parse(CpId)));
                }

            }
            catch (Exception ex)
            {
            }
        }

        protected string GetString(string key, CultureInfo ci, ResourceLocalizedEntityTypesEnum resourceType, string secondaryKey = null, int? vendorId = null, int? servicePackageId = null)
        {
            try
            {
                // Delegates to the shared ResourceHelper with the key, the optional secondary key
                // and the vendor and package ids. A null result tells callers that the lookup
                // failed.
                return ResourceHelper.Instance.GetResource(ci, resourceType, key, false, vendorId, secondaryKey, servicePackageId);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        protected string GetLocationNotification(string cpId, E_AlertType alertType, IAlertMsg alertMsg, ResourceLocalizedEntityTypesEnum resourceType)
        {
            try
            {
                // Starts as null, so the method returns null unless one of the location branches
                // below runs. Because C# treats null as empty in +=, the first += yields just the
                // resource text.
                string location = null;

                if (cpId != string.Empty)
                {
                    int panelID = int.Parse(CpId);
                    string accountID = _panelsDataManagerAdl.GetPanelAccountByCpId(panelID);
                    var package = _servicePackageDataAccess.GetPackageForAccount(accountID);
                    // Location text is added only when the account's service package has
                    // NotificationAddLocationDetails turned on. A missing package leaves the
                    // result null.
                    if (package != null && package.DefaultSettings.NotificationAddLocationDetails)
                    {
                        switch (alertType)
                        {
                            // These three cases have no body of their own, so they fall through
                            // and share the home-notification block below. Any other alert type
                            // reaches default and returns null.
                            case E_AlertType.PanicButton:
                            case E_AlertType.GSensorAccident:
                            case E_AlertType.TheftNotification:
                                
                            case E_AlertType.HomeNotification:
                            case E_AlertType.NotHomeNotification:
                            case E_AlertType.NightHomeNotification:
                            case E_AlertType.NightNotHomeNotification:

                                {
                                    SystemParameterData systemParameterData = new SystemParameterData
                                    {
                                        SystemParameterKey = new SystemParameterKey
                                        {
                                            CallerIdentifier = SystemParameterKey.CallerIdentifierDefault,
                                            CallerName = "AlertMailTemplate"
                                        }
                                    };

                                    // Loads every parameter defined for the "AlertMailTemplate"
                                    // caller. The "LocationLink" entry is taken from this list
                                    // further down.
                                    var notificationParams = _systemParametersManager.LoadDefenition(systemParameterData).ToList();

                                    // A message whose original text contains "EHCP" is reported as
                                    // at home, whatever coordinates it carries.
                                    if (!string.IsNullOrEmpty(alertMsg.OriginalMessage) && alertMsg.OriginalMessage.Contains("EHCP"))
                                    {
                                        location += GetString("NotificationAdditionalData_LocationHome", CultureInfo, resourceType);
                                    }
                                    else
                                    {
                                        if (alertMsg.AlertAttributes == null || !alertMsg.AlertAttributes.Any())
                                        {
                                            location += GetString("NotificationAdditionalData_UnknownLocation", CultureInfo, resourceType);
                                        }
                                        else
                                        {
                                            var latitude = alertMsg.AlertAttributes.FirstOrDefault(a =>
                                                a.Key == AlertAttributeTypeEnum.Latitude);
                                            var longtude = alertMsg.AlertAttributes.FirstOrDefault(a =>
                                                a.Key == AlertAttributeTypeEnum.Longitude);

                                            // Both coordinates must be present and non-empty. If
                                            // either is missing, the text falls back to the
                                            // unknown-location resource.
                                            if (latitude == null || longtude == null || string.IsNullOrEmpty(latitude.Value) ||
                                                string.IsNullOrEmpty(longtude.Value))
                                            {
                                                location += GetString("NotificationAdditionalData_UnknownLocation", CultureInfo,
                                                    resourceType);
                                            }
                                            else
                                            {
                                                // The "LocationLink" parameter is used as a format
                                                // string, with {0} for latitude and {1} for
                                                // longitude. For example, with latitude "32.1" and
                                                // longitude "34.8", a template holding those two
                                                // placeholders produces a link carrying 32.1 and
                                                // 34.8. If that parameter is missing, Find returns
                                                // null and the resulting exception makes the method
                                                // return null.
                                                var Location = string.Format(
                                                    notificationParams.Find(x => x.SystemParameterKey.ParameterKey.Equals("LocationLink"))
                                                        .Value,
                                                    latitude.Value,
                                                    longtude.Value);

                                                if (resourceType == ResourceLocalizedEntityTypesEnum.PushNotification)
                                                {
                                                    // The link is then placed into the localized
                                                    // estimated-location sentence, which is expected to
                                                    // contain a {0} placeholder.
                                                    location = string.Format(GetString("NotificationAdditionalData_EstimatedLocation", CultureInfo, resourceType), Location);
                                                }
                                                else
                                                {
                                                    location += string.Format(GetString("NotificationAdditionalData_EstimatedLocation", CultureInfo,
                                                    resourceType), Location);
                                                }
                                            }
                                        }
                                    }
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                }

                return location;
            }
            catch (Exception ex)
            {
                return default;
            }
        }
        protected string GetAppLink(string cpId, ResourceLocalizedEntityTypesEnum resourceType)
        {
            try
            {
                // Built in the same way as the location text: null unless the package has
                // NotificationAddApplicationLink turned on and the "AppLink" parameter can be
                // found.
                string mobileApplicationLink = null;

                if (cpId != string.Empty)
                {
                    // Parses the CpId property, not the cpId argument. Only the argument is
                    // checked for an empty value, and a non-numeric value throws and yields null.
                    int panelID = int.Parse(CpId);
                    string accountID = _panelsDataManagerAdl.GetPanelAccountByCpId(panelID);
                    var package = _servicePackageDataAccess.GetPackageForAccount(accountID);
                    if (package != null && package.DefaultSettings.NotificationAddApplicationLink)
                    {
                        SystemParameterData systemParameterData = new SystemParameterData
                        {
                            SystemParameterKey = new SystemParameterKey
                            {
                                CallerIdentifier = SystemParameterKey.CallerIdentifierDefault,
                                CallerName = "AlertMailTemplate"
                            }
                        };

                        var appLinkParams = _systemParametersManager.LoadDefenition(systemParameterData).ToList();

                        if (resourceType == ResourceLocalizedEntityTypesEnum.PushNotification)
                        {
                            // Inserts the "AppLink" parameter value into the localized
                            // more-information sentence at {0}. A missing parameter or resource
                            // throws, and the method then returns null.
                            mobileApplicationLink = string.Format(GetString("NotificationAdditionalData_MoreInformation", CultureInfo, resourceType),
                            appLinkParams.Find(x => x.SystemParameterKey.ParameterKey.Equals("AppLink")).Value);
                        }
                        else
                        {
                            mobileApplicationLink += string.Format(GetString("NotificationAdditionalData_MoreInformation", CultureInfo, resourceType),
                            appLinkParams.Find(x => x.SystemParameterKey.ParameterKey.Equals("AppLink")).Value);
                        }
                        
                    }
                }

                return mobileApplicationLink;
            }
            catch (Exception ex)
            {
                return default;
            }
        }

        /// <summary>
        /// Passes the panel id, message type and logical event (for example, from
        /// GetLogicalEventFromAlert) to the notifications data access. Returns its dictionary
        /// unchanged, or null if the call throws.
        /// </summary>
        public Dictionary<string, List<string>> FillAdressesBase(int panelId, MessageTypesEnum messageType, int logiclaEvent)
        {
            try
            {
                return NotificationsDataAccess.GetDestinationAndLanguagesForNotification(panelId, messageType, logiclaEvent);
            }
            catch (Exception ex)
            {
                return default(Dictionary<string, List<string>>);
            }
        }
    }
}
