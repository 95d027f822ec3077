// Types of BL.Maintenance.Timer that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Timer;

namespace BL.Maintenance.Timer
{
    public class TimerEngine : ITimerEngine
    {
    }

    public class TimerJobsExecutorEngine : ITimerJobsExecutorEngine
    {
    }
}
