// Types of BL.Maintenance.Timer.Jobs.PushNotification that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Timer.StoreProcJob;

namespace BL.Maintenance.Timer.Jobs.PushNotification
{
    public class PushNotificationGroupDispatchUmbrellaTimerJob : ITimerJob
    {
    }

    public class TimerJobPushNotificationFeedbackParameters : ITimerJobParameters
    {
    }

    public class TimerJobPushNotificationGroupDispatchParameters : ITimerJobParameters
    {
    }
}
