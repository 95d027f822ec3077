using System;

namespace WeR.Infrastructure.Interfaces.Policies.Adl.Rules
{
    /// <summary>
    /// A rule of an account.
    /// </summary>
    public interface IAdlRule
    {
        Guid SystemId { get; set; }
    }
}
