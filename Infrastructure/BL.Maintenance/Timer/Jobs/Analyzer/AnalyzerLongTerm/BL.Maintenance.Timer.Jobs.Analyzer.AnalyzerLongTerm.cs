// Types of BL.Maintenance.Timer.Jobs.Analyzer.AnalyzerLongTerm that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Timer.StoreProcJob;

namespace BL.Maintenance.Timer.Jobs.Analyzer.AnalyzerLongTerm
{
    public class AnalyzerLongTermTasksJob : ITimerJob
    {
    }

    public interface ITimerJobAnalyzerLongTermTasksParameters
    {
    }

    public class TimerJobAnalyzerLongTermTasksParameters : ITimerJobParameters
    {
    }
}
