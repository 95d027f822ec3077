/*
 * Init is given the push type and application id of the configuration to load. Send reports a
 * result, and its operating instructions default to null.
 */
namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// Sends push notifications through one push service.
    /// </summary>
    public interface IPushNotificationSender
    {
        void Init(PushNotificationConfigurationLoaderParameters loaderParameters);
        IPushNotificationResult Send(IPushNotificationInputParameters input, PushNotificationSendingOperatingInstucationsDto operatingInstucations = null);
        void CheckFeedback(IPushFeedbackInputParameters input);
    }
}
