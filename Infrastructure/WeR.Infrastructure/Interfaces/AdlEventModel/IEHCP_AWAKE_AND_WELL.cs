using WeR.Infrastructure.Interfaces.Policies.Adl.Rules;

namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// The resident was seen awake and well within the rule's period.
    /// </summary>
    public interface IEHCP_AWAKE_AND_WELL : IEHCP_EVENT_MESSAGE
    {
        IAdlRulePresence Rule { get; set; }
        IAdlRulePeriod Period { get; set; }
    }
}
