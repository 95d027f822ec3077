using System;

namespace WeR.Infrastructure.Interfaces.Policies.Adl.Rules
{
    /// <summary>
    /// The period of a rule.
    /// </summary>
    public interface IAdlRulePeriod
    {
        Guid SystemId { get; set; }
        DateTime StartTime { get; set; }
        DateTime EndTime { get; set; }
        bool Is24Hours { get; set; }
    }
}
