// Types of BL.Maintenance.Timer.Jobs.Analyzer.AnalyzerClusterAdlJob that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Timer.StoreProcJob;

namespace BL.Maintenance.Timer.Jobs.Analyzer.AnalyzerClusterAdlJob
{
    /// <summary>
    /// This job and MaintenanceTimerJob both implement ITimerJob with no members of their own.
    /// </summary>
    public class AnalyzerClusterAdlTimerJob : ITimerJob
    {
    }

    /// <summary>
    /// An interface with no members; TimerJobAnalyzerClusterParameters does not implement it and
    /// implements only ITimerJobParameters.
    /// </summary>
    public interface ITimerJobAnalyzerClusterParameters
    {
    }

    public class MaintenanceTimerJob : ITimerJob
    {
    }

    /// <summary>
    /// Three empty classes here implement ITimerJobParameters: this one,
    /// TimerJobAnalyzerClusterParameters and TimerJobParameters.
    /// </summary>
    public class ParametersMaintenanceTimerJob : ITimerJobParameters
    {
    }

    public class TimerJobAnalyzerClusterParameters : ITimerJobParameters
    {
    }

    public class TimerJobBaseInfo : ITimerJobBaseInfo
    {
    }

    public class TimerJobDynamicParameters : ITimerJobDynamicParameters
    {
    }

    public class TimerJobParameters : ITimerJobParameters
    {
    }

    public class TimerJobState : ITimerJobState
    {
    }

    public class TimerJobStateItem : ITimerJobStateItem
    {
    }

    public class TimerJobStateItemWithId : ITimerJobStateItemWithId
    {
    }
}
