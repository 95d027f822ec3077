/*
 * Sets up defaults for a panel under the Analytics package. The shared base first prepares the
 * default installation data. Once the panel is ready, default alert thresholds and then default
 * rules are stored. ResetRules clears the thresholds and runs the same generation again.
 */
using WeR.Infrastructure.Interfaces.Panel;
using LORRITOR.Zeus.Core.Model.Enums;
using PostSharp.Patterns.Diagnostics;
using WeR.Infrastructure.Entities.Models.Panel;
using WeR.Infrastructure.Interfaces.Task;
using WeR.Infrastructure.Entities.Models.Policies.Rules;
using WeR.Infrastructure.Entities.Models.Task;
using System.ComponentModel.DataAnnotations;
using WeR.Infrastructure.Entities.Models;
using System.ComponentModel.DataAnnotations.Schema;
using LORRITOR.Zeus.Core.Model.Entities;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Policies.Adl.DefaultRules;
using WeR.Infrastructure.Interfaces.Policies.Adl.Rules;
using WeR.Infrastructure.Interfaces.Policies.Rules;

namespace BL.Devices.ADL
{
    [ExpressProInternalSupportedPanelAspect]
    public class AnalyticsDefaultAlertThreshold : PanelDefaultAlertThresholdBase, IPanelDefaultAlertThreshold
    {

        private readonly IAdlTaskHandler _adlTaskHandler;

        /// <summary>
        /// Reports Analytics as the service package this implementation covers.
        /// </summary>
        public PanelServicePackages PanelServicePackage
        {
            get
            {
                return PanelServicePackages.Analytics;
            }
        }
        public AnalyticsDefaultAlertThreshold(IPanelsDataManagerAdl panelsDataManagerAdl, IAdlTaskHandler adlTaskHandler, IDevicesDataManagerAdl devicesDataManagerAdl, IADLUserDataAccess usersDataManager, IAdlRulesHandler adlRulesHandler) : base(panelsDataManagerAdl, usersDataManager, devicesDataManagerAdl, adlRulesHandler)
        {
            _adlTaskHandler = adlTaskHandler;
        }

        [ExpressProInternalSupported]
        public void GenerateDefaults(int panelId)
        {
            // Non-sync panels get translated installation data saved here, and the returned flag
            // drives the test below.
            var isPanelSupportDeviceSync = SetPanelDefaultDevices(panelId);
            // The test reduces to "no device sync, or a current panel information record id
            // exists". A sync-capable panel with a null record id gets nothing yet. For example,
            // sync true and id null skips both calls below.
            if (!isPanelSupportDeviceSync || (isPanelSupportDeviceSync && DevicesDataManagerAdl.GetCurrentPanelInformationRecordId(panelId) != null))
            {
                PanelsDataManagerAdl.SetPanelDefaultAlertThresholds(panelId);

                // The panel account is looked up by the same id and passed alongside it.
                AdlRulesHandler.SetDefaultRulesToPanel(PanelsDataManagerAdl.GetPanelAccountByCpId(panelId), panelId);
            }
        }

        public void ResetRules(int panelId)
        {
            PanelsDataManagerAdl.ResetPanelAlertThresholds(panelId);
            // Thresholds are reset first so this call writes them again. If the readiness test
            // fails, the panel is left with reset thresholds and no new defaults.
            GenerateDefaults(panelId);
        }
    }
}
