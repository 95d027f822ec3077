// Types of BL.Settings.Adl.Rules that nothing but a CoreIocInstaller registration names.
using System;
using WeR.Infrastructure.Interfaces.Policies.Adl.Rules;

namespace BL.Settings.Adl.Rules
{
    /// <summary>
    /// Declares no members; this and the other empty classes here add nothing of their own to the
    /// interfaces they implement.
    /// </summary>
    public class AdlAccountRulesPanelInfo : IAdlAccountRulesPanelInfo
    {
    }

    public class AdlRuleAbsent : IAdlRuleAbsent
    {
    }

    public class AdlRuleExcessiveNumOfDetections : IAdlRuleExcessiveNumOfDetections
    {
    }

    public class AdlRuleHighNumOfVisits : IAdlRuleHighNumOfVisits
    {
    }

    public class AdlRuleInactivity : IAdlRuleInactivity
    {
    }

    public class AdlRuleLongStay : IAdlRuleLongStay
    {
    }

    public class AdlRuleLowNumOfDetections : IAdlRuleLowNumOfDetections
    {
    }

    public class AdlRuleLowNumOfVisits : IAdlRuleLowNumOfVisits
    {
    }

    public class AdlRuleNoActivityDetected : IAdlRuleNoActivityDetected
    {
    }

    public class AdlRuleOpenDoor : IAdlRuleOpenDoor
    {
    }

    /// <summary>
    /// These are plain settable values with no checks. Nothing ties StartTime to EndTime, or
    /// Is24Hours to either, so callers decide which one wins.
    /// </summary>
    public class AdlRulePeriod : IAdlRulePeriod
    {
        public Guid SystemId { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public bool Is24Hours { get; set; }
    }

    public class AdlRulePresence : IAdlRulePresence
    {
        /// <summary>
        /// PeriodId is not a number but an IAdlRuleSystemId, such as AdlRuleSystemId below, so the
        /// period is named by that object's SystemId Guid.
        /// </summary>
        public IAdlRuleSystemId PeriodId { get; set; }
        /// <summary>
        /// The array stays null until set, and nothing here removes duplicate entries or keeps them
        /// in order.
        /// </summary>
        public int[] GroupDeviceList { get; set; }
        public Guid SystemId { get; set; }
    }

    public class AdlRuleShortStay : IAdlRuleShortStay
    {
    }

    public class AdlRuleShortStayBedroom : IAdlRuleShortStayBedroom
    {
    }

    public class AdlRuleSustainedActivity : IAdlRuleSustainedActivity
    {
    }

    /// <summary>
    /// Holds only a Guid; AdlRulePresence uses this type's interface for its PeriodId.
    /// </summary>
    public class AdlRuleSystemId : IAdlRuleSystemId
    {
        public Guid SystemId { get; set; }
    }

    public class AdlRuleUnexpectedEntryExit : IAdlRuleUnexpectedEntryExit
    {
    }

    public class AdlRuleUnexpectedPresence : IAdlRuleUnexpectedPresence
    {
    }

    public class AdlRuleWandering : IAdlRuleWandering
    {
    }

    /// <summary>
    /// Implements IAdlRulesLimitBase directly rather than an interface named after itself.
    /// </summary>
    public class AdlRulesLimitMaxQuantity : IAdlRulesLimitBase
    {
    }

    public class AdlRulesPolicy : IAdlRulesPolicy
    {
    }

    public class AdlRulesPolicyCollection : IAdlRulesPolicyCollection
    {
    }

    public class AdlRulesPolicyForVendor : IAdlRulesPolicyForVendor
    {
    }

    public class AdlRulesPolicyItemGlobalLimitations : IAdlRulesPolicyItemGlobalLimitations
    {
    }

    public class AdlRulesPolicyRulesLimitations : IAdlRulesPolicyRulesLimitations
    {
    }

    /// <summary>
    /// Declares no methods of its own while implementing IRuleFactory.
    /// </summary>
    public class RuleFactory : IRuleFactory
    {
    }
}
