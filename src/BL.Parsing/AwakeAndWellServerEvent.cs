/*
 * Represents an awake-and-well server event that carries a presence rule and its period, and turns
 * them into an alert message. GetAlertMessage starts from the base alert, resolves an
 * event-specific payload from the IoC container, copies Rule and Period into it and attaches it as
 * the message's specific event.
 */
using System;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Policies.Adl.Rules;
using WeR.Infrastructure.Interfaces.ServerEvent;

namespace BL.Parsing
{
    [Serializable]
    /// <summary>
    /// Define AaW Server Event
    /// </summary>
    public class AwakeAndWellServerEvent : ServerEventBase, IAwakeAndWellServerEvent
    {
        /// <summary>
        /// Rule element
        /// </summary>
        private IAdlRulePeriod _period;
        /// <summary>
        /// Rule element
        /// </summary>
        private IAdlRulePresence _rule;

        /// <inheritdoc />
        public override ServerEventTypesEnum EventType
        {
            get
            {
                return ServerEventTypesEnum.AwakeAndWell;
            }
        }

        /// <summary>
        /// Get/Set Rule element
        /// </summary>
        public IAdlRulePeriod Period
        {
            get { return _period; }
            set { _period = value; }
        }

        /// <summary>
        /// Get/Set  Rule element
        /// </summary>
        public IAdlRulePresence Rule
        {
            get { return _rule; }
            set { _rule = value; }
        }

        /// <summary>
        /// Get Alert Msg
        /// </summary>
        public new IAlertMsg GetAlertMessage()
        {
            // The base supplies the shared alert fields; this method only adds the specific event.
            IAlertMsg alertMsg = base.GetAlertMessage();
            IEHCP_AWAKE_AND_WELL ehcpAW = IocManager.Instance.Resolve<IEHCP_AWAKE_AND_WELL>();
            ehcpAW.ehcpEvent = EHCP_EVENT.AWAKE_AND_WELL;
            // Rule and Period are assigned without checks, so a null on this event stays null in
            // the payload.
            ehcpAW.Rule = Rule;
            ehcpAW.Period = Period;
            alertMsg.SpecificEvent = ehcpAW;

            return alertMsg;
        }
    }
}
