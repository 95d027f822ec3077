/*
 * Stores on the panel row its configuration set and the rule definition type, by enum name. A
 * PanelId with no row updates nothing.
 */
using System;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Interfaces.Panel;

namespace WeR.DataAccess
{
    public class PanelConfigSetDataAccess : IPanelConfigSetDataAccess
    {
        // the panel's activity-scenario configuration set (ActvtScenarioTbl.iScenCnfigSetId) and what set it
        public void SetPanelConfigSet(int panelId, int configSetId, AdlRuleDefinitionTypeEnum ruleDefinitionType) =>
            SqlDataAccess.Execute("UPDATE Panels SET ConfigSetId = @ConfigSetId, RuleDefinitionType = @RuleDefinitionType WHERE PanelId = @PanelId",
                ("PanelId", panelId), ("ConfigSetId", configSetId), ("RuleDefinitionType", ruleDefinitionType.ToString()));
    }
}
