/*
 * Chooses the alert-threshold generator registered under the name of the panel's service package
 * and forwards the call to it, either to create default rules or to reset them for a panel.
 */
using LORRITOR.Zeus.Core.Model.Enums;
using PostSharp.Patterns.Diagnostics;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Panel;

namespace BL.Devices.ADL
{
    public class PanelDefaultAlertThresholdExecuter : IPanelDefaultAlertThresholdExecuter
    {
        [Log]
        public void GenerateDefaults(int panelId, PanelServicePackages panelServicePackage)
        {
            // The enum member's ToString name is the registration key, so renaming a member
            // changes which implementation is resolved.
            var defaultGeneratorResolver = IocManager.Instance.Resolve<IPanelDefaultAlertThreshold>(panelServicePackage.ToString());
            defaultGeneratorResolver.GenerateDefaults(panelId);
        }
        [Log]
        public void ResetRules(int panelId, PanelServicePackages panelServicePackage)
        {
            var defaultGeneratorResolver = IocManager.Instance.Resolve<IPanelDefaultAlertThreshold>(panelServicePackage.ToString());
            defaultGeneratorResolver.ResetRules(panelId);
        }
    }
}
