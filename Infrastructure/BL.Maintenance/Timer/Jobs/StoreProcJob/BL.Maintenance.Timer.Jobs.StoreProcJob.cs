// Types of BL.Maintenance.Timer.Jobs.StoreProcJob that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Timer.StoreProcJob;

namespace BL.Maintenance.Timer.Jobs.StoreProcJob
{
    public class ActivityProcessMaintenanceTimerJob : ITimerJob
    {
    }

    public class ActivityProcessMaintenanceTimerJobParameters : ITimerJobParameters
    {
    }

    public class StoreProcTimerJob : ITimerJob
    {
    }

    public class TimerJobStoreProcParameters : ITimerJobParameters
    {
    }
}
