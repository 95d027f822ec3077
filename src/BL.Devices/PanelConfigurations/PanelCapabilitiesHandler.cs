/*
 * Reads a panel's capability list from the panels data manager, which is resolved from the IoC
 * container on first use, and logs entry, exit and any failure around that call.
 * GetPanelCapability builds on GetPanelCapabilities to answer whether one capability type is
 * enabled.
 */
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Panels;
using WeR.Infrastructure.Infrastructure.Ioc;
namespace BL.Devices.PanelConfigurations;
using System;
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

public class PanelCapabilitiesHandler : IPanelCapabilitiesHandler
{
    private IPanelsDataManager _panelsDataManager;
    private readonly Logger _logger = new (typeof(PanelCapabilitiesHandler), WeRLogicalUnit.BL);

    /// <summary>
    /// Resolved only when first needed and kept in the field, so later calls reuse the same
    /// instance.
    /// </summary>
    private IPanelsDataManager PanelsDataManager => _panelsDataManager ?? (_panelsDataManager = IocManager.Instance.Resolve<IPanelsDataManager>());

    /// <summary>
    /// Gets panel capabilities from panels management
    /// </summary>
    /// <param name="panelId">Panel's id</param>
    /// <returns>List of panel capabilities</returns>
    /// <exception cref="Exception"></exception>
    public IList<PanelCapability> GetPanelCapabilities(int panelId)
    {
        try
        {
            _logger.DebugMethodEntrance(nameof(GetPanelCapabilities), panelId);
            return PanelsDataManager.GetPanelCapabilities(panelId);
        }
        catch (Exception ex)
        {
            _logger.Error(ex, nameof(GetPanelCapabilities), panelId);
            // Rethrows with the original stack trace after logging, and the finally block still
            // logs the exit.
            throw;
        }
        finally
        {
            _logger.DebugMethodExit(nameof(GetPanelCapabilities), panelId);
        }
    }

    public bool GetPanelCapability (int panelId, PanelCapabilities panelCapabilityType)
    {
        // Takes the first entry of the requested type. If no entry matches, the null-conditional
        // yields null and the result falls back to false, so a list holding only other types
        // answers false.
        return (GetPanelCapabilities (panelId).FirstOrDefault(pc => pc.PanelCapabilityType == panelCapabilityType)?.Enabled) ?? false;
    }
}
