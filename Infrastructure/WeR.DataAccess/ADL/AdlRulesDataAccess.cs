using System;
using WeR.Infrastructure.Interfaces.Policies.Adl.Rules;

namespace WeR.DataAccess.ADL
{
    public class AdlRulesDataAccess : IAdlRulesDataAccess
    {
        public IAdlRules GetRules(string account, int panelId) => throw new NotImplementedException();
    }
}
