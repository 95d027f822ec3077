/*
 * Writes and reads a panel's configuration collection through the panels data manager, which is
 * resolved from the IoC container on first access and then cached. Each public method wraps one
 * data-manager call in entry, error and exit logging, and any exception propagates after it is
 * logged.
 */
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Panels;
using WeR.Infrastructure.Infrastructure.Ioc;
namespace BL.Devices.PanelConfigurations;

using System;
using System.Linq;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

public class PanelConfigurationsHandler : IPanelConfigurationsHandler
{
    private IPanelsDataManager _panelsDataManager;
    private readonly Logger _logger = new (typeof(PanelConfigurationsHandler), WeRLogicalUnit.BL);

    /// <summary>
    /// Resolved on first use and stored, so the container is queried again only while the stored
    /// value is still null.
    /// </summary>
    private IPanelsDataManager PanelsDataManager => _panelsDataManager ?? (_panelsDataManager = IocManager.Instance.Resolve<IPanelsDataManager>());

    /// <summary>
    /// Set panel configurations to panels management
    /// </summary>
    /// <param name="panelId">Panel's id</param>
    /// <param name="panelConfigurations">Panel's configurations</param>
    /// <returns>Success</returns>
    /// <exception cref="Exception"></exception>
    public bool SetPanelConfigurations(int panelId, PanelConfigurationCollection panelConfigurations)
    {
        try
        {
            // The collection is written to the log through its ToString at entry, on error and at
            // exit, so the log text depends on how that type formats itself.
            _logger.DebugMethodEntrance(nameof(SetPanelConfigurations), panelId, panelConfigurations.ToString());
            PanelsDataManager.SetPanelConfigurations(panelId, panelConfigurations);
            // True is returned only when the manager call completes. A failure reaches the caller
            // as the rethrown exception and never as false.
            return true;
        }
        catch (Exception ex)
        {
            _logger.Error(ex, nameof(SetPanelConfigurations), panelId, panelConfigurations.ToString());
            throw;
        }
        finally
        {
            _logger.DebugMethodExit(nameof(SetPanelConfigurations), panelId, panelConfigurations.ToString());
        }
    }

    /// <summary>
    /// Get panel's configurations from panels management
    /// </summary>
    /// <param name="panelId">Panel's id</param>
    /// <returns>Panel's configurationd</returns>
    /// <exception cref="Exception"></exception>
    public PanelConfigurationCollection GetPanelConfigurations(int panelId)
    {
        try
        {
            _logger.DebugMethodEntrance(nameof(GetPanelConfigurations), panelId);
            return PanelsDataManager.GetPanelConfigurations(panelId);
        }
        catch (Exception ex)
        {
            _logger.Error(ex, nameof(GetPanelConfigurations), panelId);
            // The finally block still logs the exit before the exception leaves the method.
            throw;
        }
        finally
        {
            _logger.DebugMethodExit(nameof(GetPanelConfigurations), panelId);
        }
    }
}
