using WeR.Infrastructure.Interfaces.Policies.Adl.Rules;

namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// The resident was seen awake and well.
    /// </summary>
    public interface IAwakeAndWellServerEvent : IServerEvent
    {
        IAdlRulePeriod Period { get; set; }
        IAdlRulePresence Rule { get; set; }
    }
}
