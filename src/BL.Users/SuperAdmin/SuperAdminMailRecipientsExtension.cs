/*
 * Supplies the mail recipients for an alert: at most one, the super admin, keyed by language id.
 * GetMailRecipients resolves ILogicalEvents from the IoC container, maps the alert message to one
 * logical event, and builds the super admin definition from system parameters stored under the
 * caller name "SuperAdmin". The admin is returned only when a mail address is set and the event's
 * alert type appears in the admin's whitelist, parsed from a JSON parameter into AlertTypes
 * values. Any exception inside GetMailRecipients yields an empty dictionary instead of an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Extensions;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Extensions;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.Interfaces.Users.SuperAdmin;
using WeR.Infrastructure.SystemParameters;
using LORRITOR.Zeus.Core.Model.Enums;
using Newtonsoft.Json;

namespace BL.Users.SuperAdmin
{
    public class SuperAdminMailRecipientsExtension : IMailRecipientsExtension
    {
        readonly ISystemParametersManager _systemParametersManager;

        public SuperAdminMailRecipientsExtension(ISystemParametersManager systemParametersManager)
        {
            this._systemParametersManager = systemParametersManager;
        }

        /// <summary>
        /// On success the map is empty or holds one entry; for example LanguageId L and MailAddress
        /// M give {L: [M]}.
        /// </summary>
        public Dictionary<string, List<string>> GetMailRecipients(int panelId, E_AlertType alertType, IAlertMsg alertMsg)
        {
            try
            {
                var logicalEvents = IocManager.Instance.Resolve<ILogicalEvents>();


                // Single throws when the message maps to zero or several logical events, and the
                // catch below then returns an empty map.
                var logicalEvent = logicalEvents.GetCpUsrTblLogicalEvent(alertMsg).Single();

                var recipients = new Dictionary<string, List<string>>();
                var superAdmin = GetSuperAdminDefinition();

                if (superAdmin != null && !string.IsNullOrEmpty(superAdmin.MailAddress) && ValitateAlertTypewhitelistedGroup(superAdmin, logicalEvents, logicalEvent))
                {
                    // A null LanguageId makes ContainsKey throw, which also ends in the empty map
                    // from the catch.
                    if (!recipients.ContainsKey(superAdmin.LanguageId))
                    {
                        var recipientsByLanguageId = new List<string>();
                        recipientsByLanguageId.Add(superAdmin.MailAddress);

                        recipients.Add(superAdmin.LanguageId, recipientsByLanguageId);
                    }
                }

                return recipients;
            }
            catch { }

            return new Dictionary<string, List<string>>();
        }
        /// <summary>
        /// True only when the whitelist is non-empty, the logical event has a known alert type, and
        /// that type is in the whitelist; any exception counts as not allowed.
        /// </summary>
        bool ValitateAlertTypewhitelistedGroup(SuperAdminUserDefinitionDto superAdmin, ILogicalEvents logicalEvents, int logicalEvent)
        {
            try
            {
                if (!superAdmin.AlertGroupType.Any())
                    return false;

                if (!logicalEvents.NumericConvertToAlertTypesList.ContainsKey(logicalEvent))
                    return false;

                if (logicalEvents.NumericConvertToAlertTypesList.ContainsKey(logicalEvent) && !this.IsLogicalEventAllow(logicalEvents.NumericConvertToAlertTypesList[logicalEvent], superAdmin.AlertGroupType))
                    return false;

                return true;
            }
            catch { }
            return false;
        }
        bool IsLogicalEventAllow(AlertTypes logicalEvent, List<AlertTypes> alertGroupType)
        {
            try
            {
                return alertGroupType.Any(x => x.Equals(logicalEvent));
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Builds the definition from the ToMailBox, LanguageId and AlertTypesWhiteList parameters;
        /// a missing key leaves that field as the DTO constructor set it.
        /// </summary>
        SuperAdminUserDefinitionDto GetSuperAdminDefinition()
        {
            try
            {
                var superAdminDefinition = new SuperAdminUserDefinitionDto();

                var argsSystemParameterData = new SystemParameterData()
                {
                    SystemParameterKey = new SystemParameterKey()
                    {
                        CallerIdentifier = SystemParameterKey.CallerIdentifierDefault,
                        CallerName = "SuperAdmin"
                    }
                };

                var systemParameters = _systemParametersManager.LoadDefenition(argsSystemParameterData).ToList();

                // FirstOrDefault takes the first match, so a duplicated key uses its first
                // occurrence.
                var mailAddress = systemParameters.FirstOrDefault(x => x.SystemParameterKey.ParameterKey == "ToMailBox");
                var languageId = systemParameters.FirstOrDefault(x => x.SystemParameterKey.ParameterKey == "LanguageId");
                var alertTypesWhiteList = systemParameters.FirstOrDefault(x => x.SystemParameterKey.ParameterKey == "AlertTypesWhiteList");

                if (mailAddress != null)
                {
                    superAdminDefinition.MailAddress = mailAddress.Value;
                }

                if (languageId != null)
                {
                    superAdminDefinition.LanguageId = languageId.Value;
                }

                if (alertTypesWhiteList != null)
                {
                    // A Value of JSON null, or an allowAlertTypes of null, leaves nothing to
                    // iterate and the foreach throws; a JSON object without the key fails because
                    // the property is required.
                    var allowAlertTypes = (AllowAlertTypes)JsonConvert.DeserializeObject(alertTypesWhiteList.Value, typeof(AllowAlertTypes));

                    foreach (var singleAlertTypeString in allowAlertTypes.AlertTypesWhiteList)
                    {
                        AlertTypes singleAlertTypeEnum;
                        // Strings that don't parse as AlertTypes are skipped, so a list of two
                        // strings where only the first is an enum name yields one entry.
                        if (Enum.TryParse(singleAlertTypeString, out singleAlertTypeEnum))
                        {
                            superAdminDefinition.AlertGroupType.Add(singleAlertTypeEnum);
                        }
                    }
                }

                return superAdminDefinition;
            }
            catch(Exception ex)
            {
                // Rethrowing hands any failure to GetMailRecipients, whose empty catch turns it
                // into an empty result.
                throw ex;
            }
        }
    }
}
