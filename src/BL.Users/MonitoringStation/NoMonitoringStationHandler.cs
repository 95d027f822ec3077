/*
 * A no-op monitoring station handler: both activation overloads do nothing, and the request
 * overload always reports Success.
 */
using WeR.Infrastructure.JsonEntities;
using WeR.Infrastructure.MonitoringStation;

namespace BL.Users.MonitoringStation
{
  public class NoMonitoringStationHandler : IMonitoringStationHandler
  {
    /// <summary>
    /// The factory uses this name as both its default and its fallback registration.
    /// </summary>
    public static string MonitoringStationHandlerNameEmpty = "None";

    public ResponseCode ActivateMonitoringStation(ActivateMonitoringStationData request)
    {
      return ResponseCode.Success;
    }

    public void ActivateMonitoringStation(string accountIdentifier)
    {
    }
  }
}
