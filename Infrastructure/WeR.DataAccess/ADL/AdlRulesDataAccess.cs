using BL.Settings.Adl.Rules;
using Newtonsoft.Json;
using WeR.Infrastructure.Interfaces.Policies.Adl.Rules;

namespace WeR.DataAccess.ADL
{
    public class AdlRulesDataAccess : IAdlRulesDataAccess
    {
        /// <summary>
        /// The account's rules and periods as kept (JSON of AdlAccountRules, each rule and period naming its class with
        /// "$type"); none when the account has no rules.
        /// </summary>
        public IAdlRules GetRules(string account, int panelId) =>
            JsonConvert.DeserializeObject<AdlAccountRules>(GetRulesDefinition(account) ?? "{}", new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });

        public string GetRulesDefinition(string account) =>
            SqlDataAccess.Scalar<string>("SELECT Rules FROM AdlRules WHERE AccountNumber = @Account", ("Account", account));

        public void SetDefaultRules(string account, int panelId) => SqlDataAccess.Execute(
            "INSERT INTO AdlRules (AccountNumber, Rules, UpdatedUtc) SELECT @Account, d.Rules, now() AT TIME ZONE 'utc' " +
            "FROM Panels p JOIN AdlDefaultRules d ON d.ServicePackage = p.ServicePackage WHERE p.PanelId = @PanelId " +
            "ON CONFLICT (AccountNumber) DO UPDATE SET Rules = excluded.Rules, UpdatedUtc = excluded.UpdatedUtc",
            ("Account", account), ("PanelId", panelId));
    }
}
