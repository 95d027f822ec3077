using LORRITOR.Zeus.Core.Model.Enums;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// Runs the default generator of a panel's service package.
    /// </summary>
    public interface IPanelDefaultAlertThresholdExecuter
    {
        void GenerateDefaults(int panelId, PanelServicePackages panelServicePackage);
        void ResetRules(int panelId, PanelServicePackages panelServicePackage);
    }
}
