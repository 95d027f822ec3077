/*
 * Loads the monitoring residents of a user and vendor, filtered by active service, service
 * packages and panel types.
 */
using WeR.Infrastructure.Entites.Monitoring;
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.Monitoring
{
    /// <summary>
    /// The monitoring list's data.
    /// </summary>
    public interface IMonitoringDataAccess
    {
        IEnumerable<MonitoringResidentDTO> GetMonitoring(int userId, int vendorId, bool? enableActiveService, string servicePackagesFilter, List<PanelDeviceTypes> panelTypeFilter);
    }
}
