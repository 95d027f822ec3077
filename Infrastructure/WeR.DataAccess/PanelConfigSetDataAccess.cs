using System;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Interfaces.Panel;

namespace WeR.DataAccess
{
    public class PanelConfigSetDataAccess : IPanelConfigSetDataAccess
    {
        public void SetPanelConfigSet(int panelId, int configSetId, AdlRuleDefinitionTypeEnum ruleDefinitionType) => throw new NotImplementedException();
    }
}
