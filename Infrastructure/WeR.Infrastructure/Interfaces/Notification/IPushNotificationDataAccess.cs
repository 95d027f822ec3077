using WeR.Infrastructure.Interfaces.Notification.Push;

namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// Push services' configurations and the feedback they report.
    /// </summary>
    public interface IPushNotificationDataAccess
    {
        IPushNotificationConfiguration LoadConfiguration(PushNotificationConfigurationLoaderParameters loaderParameters);
        void SetPushNotificationFeedback(IPushNotificationFeedbackDataBulk feedbackDataBulk);
    }
}
