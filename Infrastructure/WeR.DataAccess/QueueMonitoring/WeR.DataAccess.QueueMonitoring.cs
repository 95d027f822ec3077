// Types of WeR.DataAccess.QueueMonitoring that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.QueueMonitoring;

namespace WeR.DataAccess.QueueMonitoring
{
    public class QueueMonitorDataAccess : IQueueMonitorDataAccess
    {
    }
}
