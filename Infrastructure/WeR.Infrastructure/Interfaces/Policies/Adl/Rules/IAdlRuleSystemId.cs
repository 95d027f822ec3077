using System;

namespace WeR.Infrastructure.Interfaces.Policies.Adl.Rules
{
    /// <summary>
    /// The system id of a rule element.
    /// </summary>
    public interface IAdlRuleSystemId
    {
        Guid SystemId { get; set; }
    }
}
