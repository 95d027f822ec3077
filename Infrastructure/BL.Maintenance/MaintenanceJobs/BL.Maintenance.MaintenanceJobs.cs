// Types of BL.Maintenance.MaintenanceJobs that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Maintenance;
using WeR.Infrastructure.Interfaces.Panel.BatchCommandHandler;

namespace BL.Maintenance.MaintenanceJobs
{
    public class MaintenanceHandler : IMaintenanceHandler
    {
    }

    public class MaintenanceManager : IMaintenanceManager
    {
    }

    public class MaintenanceTasksData : IMaintenanceTasksData
    {
    }
}
