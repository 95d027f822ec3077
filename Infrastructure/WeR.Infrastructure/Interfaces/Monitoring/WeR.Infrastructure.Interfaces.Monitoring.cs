// Types of WeR.Infrastructure.Interfaces.Monitoring that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Monitoring
{
    public interface ISystemMonitorTask
    {
    }

    public interface ISystemMonitorTasksManager
    {
    }
}
