/*
 * Writes and reads a panel's configuration collection by panel id; the write reports its outcome
 * as a bool.
 */
using WeR.Infrastructure.Entites;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// The configurations of panels.
    /// </summary>
    public interface IPanelConfigurationsHandler
    {
        bool SetPanelConfigurations(int panelId, PanelConfigurationCollection panelConfigurations);
        PanelConfigurationCollection GetPanelConfigurations(int panelId);
    }
}
