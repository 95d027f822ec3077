using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.Policies.Adl.Rules
{
    /// <summary>
    /// The rules of an account and their periods.
    /// </summary>
    public interface IAdlRules
    {
        List<IAdlRule> Rules { get; }
        List<IAdlRulePeriod> Periods { get; }
    }
}
