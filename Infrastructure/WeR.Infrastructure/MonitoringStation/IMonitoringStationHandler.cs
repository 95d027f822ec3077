using WeR.Infrastructure.JsonEntities;

namespace WeR.Infrastructure.MonitoringStation
{
    /// <summary>
    /// Activates accounts at a monitoring station.
    /// </summary>
    public interface IMonitoringStationHandler
    {
        ResponseCode ActivateMonitoringStation(ActivateMonitoringStationData request);
        void ActivateMonitoringStation(string accountIdentifier);
    }
}
