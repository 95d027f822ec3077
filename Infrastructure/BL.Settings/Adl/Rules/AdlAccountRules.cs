using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.Policies.Adl.Rules;

namespace BL.Settings.Adl.Rules
{
    /// <summary>
    /// An account's rules and the periods they name, as kept in AdlRules.
    /// </summary>
    public class AdlAccountRules : IAdlAccountRules, IAdlRules
    {
        public List<IAdlRule> Rules { get; } = new List<IAdlRule>();
        public List<IAdlRulePeriod> Periods { get; } = new List<IAdlRulePeriod>();
    }
}
