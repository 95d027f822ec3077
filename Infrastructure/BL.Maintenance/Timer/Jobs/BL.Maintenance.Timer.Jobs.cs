// Types of BL.Maintenance.Timer.Jobs that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Timer;

namespace BL.Maintenance.Timer.Jobs
{
    public class TimeRange : ITimeRange
    {
    }

    public class TimerEngineScheduler : ITimerEngineScheduler
    {
    }

    public class TimerEngineTimer : ITimerEngineTimer
    {
    }
}
