namespace WeR.Infrastructure.Interfaces.Policies.Adl.Rules
{
    /// <summary>
    /// A presence (awake and well) rule: the device groups that must see the resident within its period.
    /// </summary>
    public interface IAdlRulePresence : IAdlRule
    {
        IAdlRuleSystemId PeriodId { get; set; }
        int[] GroupDeviceList { get; set; }
    }
}
