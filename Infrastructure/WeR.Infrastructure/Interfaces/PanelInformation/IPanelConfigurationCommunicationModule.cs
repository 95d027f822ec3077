/*
 * Describes a panel's communication modules as three sets: onboard, enabled and active. It adds a
 * query for the modules now working and a setter that switches one module type active or inactive.
 */
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// The configuration of one communication module of a panel.
    /// </summary>
    public interface IPanelConfigurationCommunicationModule
    {
        PanelCommunicationModuleTypes OnboardCommunicationModules { get; set; }
        PanelCommunicationModuleTypes EnabledCommunicationModules { get; set; }
        PanelCommunicationModuleTypes ActiveCommunicationsForPanel { get; set; }
        PanelCommunicationModuleTypes GetCurrentlyWorkingCommunicationModules();
        void SetActiveCommunicationsForPanel(PanelCommunicationModuleTypes communicationType, bool activeValueToSet);
    }
}
