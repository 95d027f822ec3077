namespace WeR.Infrastructure.Interfaces.Policies.Adl.Rules
{
    /// <summary>
    /// The activity rules of accounts and their panels.
    /// </summary>
    public interface IAdlRulesHandler
    {
        /// <summary>
        /// Saves the account's rules and sends them to its panel.
        /// </summary>
        void SaveRulesForAccount(string account);

        /// <summary>
        /// Gives the panel of the account its service package's default rules.
        /// </summary>
        void SetDefaultRulesToPanel(string account, int panelId);
    }
}
