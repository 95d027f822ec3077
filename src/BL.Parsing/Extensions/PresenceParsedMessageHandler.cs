/*
 * Reacts to parsed RULES_ALERT messages by checking each of the account's presence rules against
 * an AwakeWell state kept per account. For each rule whose condition is met, it builds an
 * AwakeAndWell server event and passes it to the server event handler. It then passes the current
 * presence rule ids to the state's ClearState and saves the state back under the same system name
 * and state type. The state is read from the account state store as JSON in AdditionalData and
 * written back through GetState.
 */
using System.Linq;
using BL.Parsing.Logic;
using WeR.Infrastructure.Entites.TimeZone;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Account;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Extensions;
using WeR.Infrastructure.Interfaces.Policies.Adl.Rules;
using WeR.Infrastructure.Interfaces.ServerEvent;
using Newtonsoft.Json;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.AOP;

namespace BL.Parsing.Extensions
{
    public class PresenceParsedMessageHandler : IParsedMessageHandlerExtension
    {
        private readonly IAccountsDataAccess _accountsDataAccess = IocManager.Instance.Resolve<IAccountsDataAccess>();
        private readonly IAdlRulesDataAccess _adlRulesDataAccess = IocManager.Instance.Resolve<IAdlRulesDataAccess>();
        private readonly IServerMessagePayloadFactory _serverMessagePayloadFactory = IocManager.Instance.Resolve<IServerMessagePayloadFactory>();

        /// <summary>
        /// These three constants together key the stored state: system name and state type select
        /// the record, and the state value marks it as holding presence data.
        /// </summary>
        private const string SystemMame = "Parser";
        private const string StateType = "AwakeWell";
        private const string StateValue = "PresenceData";

        [SuppressExceptionOnError]
        public void HandleParsedMessage(IAlertMsg message)
        {
            // All other event types are ignored and leave the stored state untouched.
            if (message.SpecificEvent.ehcpEvent != EHCP_EVENT.RULES_ALERT)
            {
                return;
            }

            var stateInfo = _accountsDataAccess.GetAccountState(
                message.panelAccount, SystemMame, StateType);

            // The saved JSON is only used when the stored state value is exactly "PresenceData"
            // and AdditionalData is non-empty. A missing record or a different value starts from
            // an empty AwakeWellState.
            var awState = stateInfo != null
                          && string.IsNullOrEmpty(stateInfo.StateValue) == false
                          && stateInfo.StateValue == StateValue
                          && string.IsNullOrEmpty(stateInfo.AdditionalData) == false
                          ? JsonConvert.DeserializeObject<AwakeWellState>(stateInfo.AdditionalData)
                          : new AwakeWellState();

            var rules = _adlRulesDataAccess.GetRules(message.panelAccount, 0);
            var rulesPres = rules.GetRulesOfType<IAdlRulePresence>();

            // With no presence rules, nothing is sent and the state is not saved.
            if (rulesPres.Any())
            {
                foreach (var rule in rulesPres)
                {
                    // The RULES_ALERT event is read as IEHCP_EVENT_RULES_ALERT so that its
                    // ActivityType can be passed to the condition check.
                    var presenceEvent = message.SpecificEvent as IEHCP_EVENT_RULES_ALERT;
                    // The rule's period is found by matching SystemId. If none matches, null is
                    // passed on unchanged.
                    var period = rules.Periods.FirstOrDefault(o => o.SystemId == rule.PeriodId.SystemId);

                    // The check gets both the panel local time and the panel UTC time of the
                    // message.
                    if (awState.IsAwakeAndWellConditionMet(rule, period, presenceEvent.ActivityType, message.PanelTime, message.PanelUtcTime))
                    {
                        // All four timestamps are copied so the server event carries the same
                        // panel and server times as the message.
                        var time = new TimeInfo()
                        {
                            PanelTime = message.PanelTime,
                            PanelUtcTime = message.PanelUtcTime,
                            ServerTime = message.ServerTime,
                            ServerUtcTime = message.ServerUtcTime
                        };
                        SendAwakeAndWellServerEvent(message.PanelId,
                            message.panelAccount, rule, period, time);
                    }

                }

                // The SystemIds of every current presence rule are passed to ClearState before the
                // state is saved, using the panel UTC time of the message.
                awState.ClearState(rulesPres.Select(o => o.SystemId).ToArray());
                _accountsDataAccess.SaveAccountState(
                    message.panelAccount, SystemMame, StateType, StateValue, awState.GetState(), message.PanelUtcTime);
            }

           
        }

        [SuppressExceptionOnError]
        private void SendAwakeAndWellServerEvent(int panelId, string account,
            IAdlRulePresence rule, IAdlRulePeriod period, TimeInfo time)
        {
            var serverEventHandler = IocManager.Instance.Resolve<IServerEventHandler>();
            // The payload's ServerEvent is set first. Then both the event and the payload's
            // serialized form go to the handler.
            var se = _serverMessagePayloadFactory.Build<IServerEventServerMessagePayload>();
            se.ServerEvent = CreateAwakeAndWellServerEventServerEvent(panelId, account,
                rule, period, time);
            serverEventHandler.HandleNewEvent(se.ServerEvent, se.SerialzedServerEvent);
        }

        [SuppressExceptionOnError]
        private IServerEvent CreateAwakeAndWellServerEventServerEvent(
            int panelId, string account, IAdlRulePresence rule, IAdlRulePeriod period, TimeInfo time)
        {
            var serverEventFactory = IocManager.Instance.Resolve<IServerEventFactory>();
            // The result is later cast to IAwakeAndWellServerEvent, so the factory must return
            // that type for AwakeAndWell.
            var serverEvent = serverEventFactory.CreateServerEvent(ServerEventTypesEnum.AwakeAndWell, null);

            serverEvent.PanelId = panelId;
            serverEvent.Account = account;
            // The event is tied to the panel and account, with no device.
            serverEvent.DeviceId = null;
            ((IAwakeAndWellServerEvent)serverEvent).Period = period;
            ((IAwakeAndWellServerEvent)serverEvent).Rule = rule;
            // LocalTime and UtcTime come from the panel clock, while ServerTime and ServerUtcTime
            // keep the server clock.
            serverEvent.LocalTime = time.PanelTime;
            serverEvent.UtcTime = time.PanelUtcTime;
            serverEvent.ServerTime = time.ServerTime;
            serverEvent.ServerUtcTime = time.ServerUtcTime;
            serverEvent.SenderId = "Server";
            serverEvent.SenderType = "Server";

            return serverEvent;
        }
    }
}
