/*
 * Applies default rules for a panel through the shared base flow, following the same path as the
 * Express variant. It exposes no service package property, and its ResetRules has no body.
 */
using WeR.Infrastructure.Interfaces.Panel;
using LORRITOR.Zeus.Core.Model.Enums;
using PostSharp.Patterns.Diagnostics;
using WeR.Infrastructure.Entities.Models.Panel;
using WeR.Infrastructure.Entities.Models.Policies.Rules;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Task;
using WeR.Infrastructure.Entities.Models;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WeR.Infrastructure.Entities.Models.Task;
using WeR.Infrastructure.Interfaces.Policies.Adl.DefaultRules;
using WeR.Infrastructure.Interfaces.Policies.Adl.Rules;
using WeR.Infrastructure.Interfaces.Policies.Rules;

namespace BL.Devices.ADL
{
    [ExpressProInternalSupportedPanelAspect]
    [ExpressProBasicSupportedPanelAspect]
    public class PersDefaultAlertThreshold : PanelDefaultAlertThresholdBase, IPanelDefaultAlertThreshold
    {

        public PersDefaultAlertThreshold(IPanelsDataManagerAdl panelsDataManagerAdl, IADLUserDataAccess usersDataManager, IDevicesDataManagerAdl devicesDataManagerAdl, IAdlRulesHandler adlRulesHandler) : base(panelsDataManagerAdl, usersDataManager, devicesDataManagerAdl, adlRulesHandler)
        {
        }

        [ExpressProInternalSupported]
        [ExpressProBasicSupported]
        public void GenerateDefaults(int panelId)
        {
            // For panels without device sync, installation data is translated and saved here
            // before rules are considered.
            var isPanelSupportDeviceSync = SetPanelDefaultDevices(panelId);
            // Sync false applies rules straight away. Sync true with a non-null record id applies
            // them. Sync true with a null id skips them.
            if (!isPanelSupportDeviceSync || (isPanelSupportDeviceSync && DevicesDataManagerAdl.GetCurrentPanelInformationRecordId(panelId) != null))
            {
                // The panel account is fetched by panel id and handed to the rules handler
                // together with that id.
                AdlRulesHandler.SetDefaultRulesToPanel(PanelsDataManagerAdl.GetPanelAccountByCpId(panelId), panelId);

            }

            
        }

        public void ResetRules(int panelId)
        {
            
        }
    }
}
