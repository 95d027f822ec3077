// Types of WeR.Infrastructure.Interfaces.Timer that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Timer
{
    public interface ITimeRange
    {
    }

    public interface ITimerEngine
    {
    }

    public interface ITimerEngineScheduler
    {
    }

    public interface ITimerEngineTimer
    {
    }

    public interface ITimerJobDataAccess
    {
    }

    public interface ITimerJobsExecutorEngine
    {
    }
}
