/*
 * Pushes an account's stored rules to its panel: the rules come from IAdlRulesDataAccess, then
 * IFacadeCommandsExecutor picks the panel's preferred sending method and sends them. The account
 * string is also the panel number, so once rules exist, a non-numeric account makes
 * Convert.ToInt32 throw FormatException before anything is sent. SetDefaultRulesToPanel stores the
 * defaults first and then sends them through the same path.
 */
using System;
using WeR.Infrastructure.Exceptions;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Policies.Adl.Rules;
using WeR.Infrastructure.JsonEntities;

namespace BL.Settings.Adl.Rules
{
    /// <summary>
    /// An account's rules (kept as JSON in AdlRules) reach its panel as the command "Rules" carrying them.
    /// </summary>
    public class AdlRulesHandler : IAdlRulesHandler
    {
        private readonly IAdlRulesDataAccess _adlRulesDataAccess;
        private readonly IFacadeCommandsExecutor _facadeCommandsExecutor;

        public AdlRulesHandler(IAdlRulesDataAccess adlRulesDataAccess, IFacadeCommandsExecutor facadeCommandsExecutor)
        {
            _adlRulesDataAccess = adlRulesDataAccess;
            _facadeCommandsExecutor = facadeCommandsExecutor;
        }

        /// <summary>Sends the account's rules to its panel; an account without rules has none to send.</summary>
        public void SaveRulesForAccount(string account)
        {
            var rules = _adlRulesDataAccess.GetRulesDefinition(account);
            // No rules means nothing is sent and no error is raised.
            if (rules == null)
            {
                return;
            }

            var sendingMethod = _facadeCommandsExecutor.GetPanelPreferedSendingMethod(Convert.ToInt32(account), out var operationIdentifier);
            var status = _facadeCommandsExecutor.SendCommandText(Convert.ToInt32(account), operationIdentifier, sendingMethod, "Rules", rules);
            // Failure surfaces as a BaseServerException carrying the response code, never as a
            // return value.
            if (status.Response != ResponseCode.Success)
            {
                throw new BaseServerException($"Rules of account {account} not sent: {status.ResponseDescription}") { Response = status.Response };
            }
        }

        public void SetDefaultRulesToPanel(string account, int panelId)
        {
            _adlRulesDataAccess.SetDefaultRules(account, panelId);
            SaveRulesForAccount(account);
        }
    }
}
