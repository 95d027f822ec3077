// Types of BL.Maintenance.Timer.Jobs.PushConfigurationTaskReaderAdlJob that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Timer.StoreProcJob;

namespace BL.Maintenance.Timer.Jobs.PushConfigurationTaskReaderAdlJob
{
    /// <summary>
    /// Declares no members, so any class can implement it without adding code.
    /// </summary>
    public interface ITimerJobPushConfigurationTaskReaderParameters
    {
    }

    /// <summary>
    /// This and the next two timer jobs have no members of their own and differ only in their type
    /// names.
    /// </summary>
    public class PushConfigurationTaskReaderAdlTimerJobFamily : ITimerJob
    {
    }

    public class PushConfigurationTaskReaderAdlTimerJobPers : ITimerJob
    {
    }

    public class PushConfigurationTaskReaderAdlTimerJobPro : ITimerJob
    {
    }

    public class PushNotificationFeedbackAdlTimerJob : ITimerJob
    {
    }

    public class PushNotificationGroupDispatchAdlTimerJob : ITimerJob
    {
    }

    /// <summary>
    /// Adds nothing to ITimerJobParameters and does not implement
    /// ITimerJobPushConfigurationTaskReaderParameters, which is declared above.
    /// </summary>
    public class TimerJobPushConfigurationTaskReaderParameters : ITimerJobParameters
    {
    }
}
