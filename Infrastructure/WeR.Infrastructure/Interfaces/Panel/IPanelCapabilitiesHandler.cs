/*
 * Reads a panel's capabilities by panel id, either all of them as a list or one capability type as
 * a yes-or-no answer.
 */
using System.Collections.Generic;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// The capabilities of panels.
    /// </summary>
    public interface IPanelCapabilitiesHandler
    {
        IList<PanelCapability> GetPanelCapabilities(int panelId);
        bool GetPanelCapability(int panelId, PanelCapabilities panelCapabilityType);
    }
}
