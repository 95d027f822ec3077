/*
 * An event message on the shared EHCP event message base that also carries a presence rule and a
 * rule period; nothing here links the two.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Policies.Adl.Rules;

namespace BL.Smpp
{
    public class EHCP_AWAKE_AND_WELL : global::BL.Settings.Adl.Alerts.CloseEvents.EHCP_EVENT_MESSAGE, IEHCP_AWAKE_AND_WELL
    {
        public IAdlRulePresence Rule { get; set; }
        public IAdlRulePeriod Period { get; set; }
    }
}
