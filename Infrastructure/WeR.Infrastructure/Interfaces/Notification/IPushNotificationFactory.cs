namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// Sends a push notification through the sender of the given push service.
    /// </summary>
    public interface IPushNotificationFactory
    {
        IPushNotificationResult Send(IPushNotificationSenderIdentifier senderIdentifier, IPushNotificationInputParameters input, PushNotificationSendingOperatingInstucationsDto operatingInstucations = null);
        void CheckFeedback(IPushNotificationSenderIdentifier senderIdentifier, IPushFeedbackInputParameters input);
    }
}
