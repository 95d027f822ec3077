// Types of BL.Monitoring.ServiceMonitor that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Monitoring;

namespace BL.Monitoring.ServiceMonitor
{
    public class SystemMonitorTasksManager : ISystemMonitorTasksManager
    {
    }

    public class SystemMonitoringActivePanels : ISystemMonitorTask
    {
    }

    public class SystemMonitoringConnections : ISystemMonitorTask
    {
    }
}
