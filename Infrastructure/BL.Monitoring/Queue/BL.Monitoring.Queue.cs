// Types of BL.Monitoring.Queue that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Monitoring;
using WeR.Infrastructure.Interfaces.QueueMonitoring;

namespace BL.Monitoring.Queue
{
    public class QueueMonitorHandler : IQueueMonitorHandler
    {
    }

    public class SystemMonitoringMessagesInQueue : ISystemMonitorTask
    {
    }
}
