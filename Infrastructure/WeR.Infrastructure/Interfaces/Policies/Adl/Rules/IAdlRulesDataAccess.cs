namespace WeR.Infrastructure.Interfaces.Policies.Adl.Rules
{
    /// <summary>
    /// Reads the rules of an account.
    /// </summary>
    public interface IAdlRulesDataAccess
    {
        IAdlRules GetRules(string account, int panelId);
    }
}
