using WeR.Infrastructure.Enums.Adl;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// The alert configuration set of each panel.
    /// </summary>
    public interface IPanelConfigSetDataAccess
    {
        void SetPanelConfigSet(int panelId, int configSetId, AdlRuleDefinitionTypeEnum ruleDefinitionType);
    }
}
