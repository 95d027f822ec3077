using System;
using WeR.Infrastructure.Interfaces.Policies.Adl.Rules;

namespace BL.Settings.Adl.Rules
{
    public class AdlRulesHandler : IAdlRulesHandler
    {
        public void SaveRulesForAccount(string account) => throw new NotImplementedException();
        public void SetDefaultRulesToPanel(string account, int panelId) => throw new NotImplementedException();
    }
}
