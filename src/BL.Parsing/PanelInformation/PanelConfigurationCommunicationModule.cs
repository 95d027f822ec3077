/*
 * Keeps three flag sets for a panel's communication modules (onboard, enabled, and active for the
 * panel) and combines them into the set of modules that are currently working. A new instance
 * starts with FireNet and TandAM in all three sets. SetActiveCommunicationsForPanel changes only
 * the active set. GetCurrentlyWorkingCommunicationModules reads that set together with the other
 * two through the private helpers.
 */
using Newtonsoft.Json;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.PanelInformation;

namespace BL.Parsing.PanelInformation;

public class PanelConfigurationCommunicationModule : IPanelConfigurationCommunicationModule
{
    public PanelConfigurationCommunicationModule()
    {
        OnboardCommunicationModules = PanelCommunicationModuleTypes.FireNetCommunication | PanelCommunicationModuleTypes.TandAMCommunication;
        EnabledCommunicationModules = PanelCommunicationModuleTypes.FireNetCommunication | PanelCommunicationModuleTypes.TandAMCommunication;
        ActiveCommunicationsForPanel = PanelCommunicationModuleTypes.FireNetCommunication | PanelCommunicationModuleTypes.TandAMCommunication;
    }
    
    public PanelCommunicationModuleTypes OnboardCommunicationModules { get; set; }
    public PanelCommunicationModuleTypes EnabledCommunicationModules { get; set; }
    public PanelCommunicationModuleTypes ActiveCommunicationsForPanel { get; set; }

    /// <summary>
    /// TandAM and FireNet count only when they are onboard, enabled and active. ESL needs only to
    /// be onboard and enabled, so it is reported even when it is absent from the active set.
    /// </summary>
    public PanelCommunicationModuleTypes GetCurrentlyWorkingCommunicationModules()
    {
        var res = PanelCommunicationModuleTypes.NoCommunications;

        if (IsModuleDefined(PanelCommunicationModuleTypes.TandAMCommunication) && IsActiveForPanel(PanelCommunicationModuleTypes.TandAMCommunication))
        {
            res |= PanelCommunicationModuleTypes.TandAMCommunication;
        }

        if (IsModuleDefined(PanelCommunicationModuleTypes.FireNetCommunication) && IsActiveForPanel(PanelCommunicationModuleTypes.FireNetCommunication))
        {
            res |= PanelCommunicationModuleTypes.FireNetCommunication;
        }

        if (IsModuleDefined(PanelCommunicationModuleTypes.ESLCommunication))
        {
            res |= PanelCommunicationModuleTypes.ESLCommunication;
        }

        return res;
    }

    /// <summary>
    /// HasFlag is true only when every bit of communicationType is set. So for a combined value
    /// that is partly active, passing true adds the missing bits, while passing false clears
    /// nothing.
    /// </summary>
    public void SetActiveCommunicationsForPanel(PanelCommunicationModuleTypes communicationType, bool activeValueToSet)
    {
        var currentRes = ActiveCommunicationsForPanel.HasFlag(communicationType);
        
        if(activeValueToSet && currentRes == false)
        {
            ActiveCommunicationsForPanel |= communicationType;
        }
        
        if(activeValueToSet == false && currentRes == true)
        {
            ActiveCommunicationsForPanel &= ~communicationType;
        }
    }

    /// <summary>
    /// A module counts as defined only when it is both onboard and enabled.
    /// </summary>
    private bool IsModuleDefined(PanelCommunicationModuleTypes communicationModuleType)
    {
        if (OnboardCommunicationModules.HasFlag(communicationModuleType))
        {
            return EnabledCommunicationModules.HasFlag(communicationModuleType);
        }

        return false;
    }

    private bool IsActiveForPanel(PanelCommunicationModuleTypes communicationModuleType)
    {
        return ActiveCommunicationsForPanel.HasFlag(communicationModuleType);
    }
}
