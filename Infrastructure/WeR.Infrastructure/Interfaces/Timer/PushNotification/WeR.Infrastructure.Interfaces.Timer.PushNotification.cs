// Types of WeR.Infrastructure.Interfaces.Timer.PushNotification that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Timer.PushNotification
{
    public interface ITimerJobPushNotificationFeedbackParameters
    {
    }

    public interface ITimerJobPushNotificationGroupDispatchParameters
    {
    }
}
