// Types of WeR.Infrastructure.Interfaces.Maintenance that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Maintenance
{
    public interface IMaintenanceManager
    {
    }

    public interface IMaintenanceTasksData
    {
    }
}
