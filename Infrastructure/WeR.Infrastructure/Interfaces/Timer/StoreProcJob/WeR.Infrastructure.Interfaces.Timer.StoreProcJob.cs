// Types of WeR.Infrastructure.Interfaces.Timer.StoreProcJob that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Timer.StoreProcJob
{
    /// <summary>
    /// Declares no members, as do the eight interfaces after it, so each exposes only object's
    /// members.
    /// </summary>
    public interface IActivityProcessMaintenanceTimerJobParameters
    {
    }

    public interface ITimerJob
    {
    }

    public interface ITimerJobBaseInfo
    {
    }

    public interface ITimerJobDynamicParameters
    {
    }

    public interface ITimerJobParameters
    {
    }

    public interface ITimerJobState
    {
    }

    public interface ITimerJobStateItem
    {
    }

    /// <summary>
    /// Extends nothing, so it is not an ITimerJobStateItem, nor is ITimerJobStateItem an
    /// ITimerJobState.
    /// </summary>
    public interface ITimerJobStateItemWithId
    {
    }

    public interface ITimerJobStoreProcParameters
    {
    }
}
