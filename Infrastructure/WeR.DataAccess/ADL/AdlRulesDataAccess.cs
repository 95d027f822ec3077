using System;
using WeR.Infrastructure.Interfaces.Policies.Adl.Rules;

namespace WeR.DataAccess.ADL
{
    public class AdlRulesDataAccess : IAdlRulesDataAccess
    {
        public IAdlRules GetRules(string account, int panelId) => throw new NotImplementedException();

        public string GetRulesDefinition(string account) =>
            SqlDataAccess.Scalar<string>("SELECT Rules FROM AdlRules WHERE AccountNumber = @Account", ("Account", account));

        public void SetDefaultRules(string account, int panelId) => SqlDataAccess.Execute(
            "INSERT INTO AdlRules (AccountNumber, Rules, UpdatedUtc) SELECT @Account, d.Rules, now() AT TIME ZONE 'utc' " +
            "FROM Panels p JOIN AdlDefaultRules d ON d.ServicePackage = p.ServicePackage WHERE p.PanelId = @PanelId " +
            "ON CONFLICT (AccountNumber) DO UPDATE SET Rules = excluded.Rules, UpdatedUtc = excluded.UpdatedUtc",
            ("Account", account), ("PanelId", panelId));
    }
}
