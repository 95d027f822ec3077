namespace WeR.Infrastructure.Interfaces.Policies.Adl.Rules
{
    /// <summary>
    /// Reads the rules of an account.
    /// </summary>
    public interface IAdlRulesDataAccess
    {
        IAdlRules GetRules(string account, int panelId);

        /// <summary>The account's rules as kept (JSON); null when it has none.</summary>
        string GetRulesDefinition(string account);

        /// <summary>Gives the account the default rules of its panel's service package.</summary>
        void SetDefaultRules(string account, int panelId);
    }
}
