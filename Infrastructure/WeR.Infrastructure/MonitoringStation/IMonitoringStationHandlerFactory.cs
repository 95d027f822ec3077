/*
 * Gives the monitoring-station handler to use for a service package's default settings.
 */
using WeR.Infrastructure.ServicePackages;

namespace WeR.Infrastructure.MonitoringStation
{
    public interface IMonitoringStationHandlerFactory
    {
        IMonitoringStationHandler Get(IServicePackageDefaultSettings servicePackageDefaultSettings);
    }
}
