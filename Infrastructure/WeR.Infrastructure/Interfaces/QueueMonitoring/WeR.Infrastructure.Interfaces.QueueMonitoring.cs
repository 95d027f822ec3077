// Types of WeR.Infrastructure.Interfaces.QueueMonitoring that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.QueueMonitoring
{
    public interface IQueueMonitorDataAccess
    {
    }

    public interface IQueueMonitorHandler
    {
    }
}
