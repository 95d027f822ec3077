/*
 * Provides shared groundwork for the per-package default generators and holds the data managers
 * and rules handler they use. For panels without device sync, it translates each default
 * installation label into the panel user's language and saves the list back. The sync flag is
 * returned so each subclass decides whether to continue.
 */
using LORRITOR.Zeus.Core.Model.Enums;
using PostSharp.Patterns.Diagnostics;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Policies.Adl.Rules;
using WeR.Infrastructure.Interfaces.Task;

namespace BL.Devices.ADL
{
    public abstract class PanelDefaultAlertThresholdBase
    {
        protected readonly IPanelsDataManagerAdl PanelsDataManagerAdl;
        private readonly IADLUserDataAccess _usersDataManager;
        protected readonly IDevicesDataManagerAdl DevicesDataManagerAdl;
        protected readonly IAdlRulesHandler AdlRulesHandler;

        protected PanelDefaultAlertThresholdBase(IPanelsDataManagerAdl panelsDataManagerAdl,
            IADLUserDataAccess usersDataManager, IDevicesDataManagerAdl devicesDataManagerAdl, IAdlRulesHandler adlRulesHandler)
        {
            PanelsDataManagerAdl = panelsDataManagerAdl;
            _usersDataManager = usersDataManager;
            DevicesDataManagerAdl = devicesDataManagerAdl;
            AdlRulesHandler = adlRulesHandler;
        }

        /// <summary>
        /// Returns the panel's device-sync support unchanged, and rewrites installation data only
        /// when it is false.
        /// </summary>
        protected bool SetPanelDefaultDevices(int panelId)
        {
            var isPanelSupportDeviceSync = DevicesDataManagerAdl.IsPanelSupportDeviceSync(panelId);

            if (isPanelSupportDeviceSync == false)
            {
                var panelDefaultInstalltionDatas = PanelsDataManagerAdl.GetPanelDefaultInstalltionData(panelId);

                // The language is looked up once per panel, not once per label.
                var cultureInfo = _usersDataManager.GetUserLangugeInfoByPanelId(panelId);
                foreach (var panelDefaultInstallationData in panelDefaultInstalltionDatas)
                {
                    // The key is the label with a fixed prefix, and the label itself is passed as
                    // the fallback text.
                    var result =
                        ADLResources.ResourceHelper.Instance.ToADLTranslatedStr("#{c}" + panelDefaultInstallationData.Label
                            , ADLResources.ResourceType.Message, cultureInfo, panelDefaultInstallationData.Label);
                    // An empty result keeps the stored label, so a failed lookup never blanks it.
                    if (result != string.Empty)
                    {
                        // Assigning a property of the foreach variable compiles only for reference
                        // types, so this edits the same list saved below.
                        panelDefaultInstallationData.Label = result;
                    }
                }

                PanelsDataManagerAdl.SetPanelDefaultInstallationData(panelId,
                    panelDefaultInstalltionDatas);
            }

            return isPanelSupportDeviceSync;
        }
    }
}
