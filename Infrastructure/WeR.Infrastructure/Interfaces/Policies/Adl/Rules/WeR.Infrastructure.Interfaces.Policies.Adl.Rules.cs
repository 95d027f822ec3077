// Types of WeR.Infrastructure.Interfaces.Policies.Adl.Rules that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Policies.Adl.Rules
{
    /// <summary>
    /// Declares no members. An implementing class needs no code, and a reference of this type
    /// reaches only object's members.
    /// </summary>
    public interface IAdlAccountRules
    {
    }

    public interface IAdlAccountRulesPanelInfo
    {
    }

    /// <summary>
    /// Unlike IAdlRulePresence, this does not extend IAdlRule. GetRulesOfType therefore rejects it
    /// as T at compile time, and it cannot enter the IAdlRule list of IAdlRules unless the class
    /// also implements IAdlRule.
    /// </summary>
    public interface IAdlRuleAbsent
    {
    }

    public interface IAdlRuleExcessiveNumOfDetections
    {
    }

    public interface IAdlRuleHighNumOfVisits
    {
    }

    public interface IAdlRuleInactivity
    {
    }

    public interface IAdlRuleLongStay
    {
    }

    public interface IAdlRuleLowNumOfDetections
    {
    }

    public interface IAdlRuleLowNumOfVisits
    {
    }

    public interface IAdlRuleNoActivityDetected
    {
    }

    public interface IAdlRuleOpenDoor
    {
    }

    public interface IAdlRuleOutOfHome
    {
    }

    public interface IAdlRuleShortStay
    {
    }

    public interface IAdlRuleShortStayBedroom
    {
    }

    public interface IAdlRuleSustainedActivity
    {
    }

    public interface IAdlRuleUnexpectedEntryExit
    {
    }

    public interface IAdlRuleUnexpectedPresence
    {
    }

    /// <summary>
    /// Has no members for a validator to share, so any common validation logic must live in the
    /// implementing classes.
    /// </summary>
    public interface IAdlRuleValidatorBase
    {
    }

    public interface IAdlRuleWandering
    {
    }

    /// <summary>
    /// Has no members, so whatever limit this stands for is carried only by the types that
    /// implement it.
    /// </summary>
    public interface IAdlRulesLimitBase
    {
    }

    public interface IAdlRulesLimitSpeciifcRuleQuantity
    {
    }

    public interface IAdlRulesPolicy
    {
    }

    public interface IAdlRulesPolicyCollection
    {
    }

    public interface IAdlRulesPolicyForVendor
    {
    }

    public interface IAdlRulesPolicyItemGlobalLimitations
    {
    }

    public interface IAdlRulesPolicyRulesLimitations
    {
    }

    /// <summary>
    /// Declares no creation method. A caller must cast to a concrete type to build a rule through
    /// it.
    /// </summary>
    public interface IRuleFactory
    {
    }
}
