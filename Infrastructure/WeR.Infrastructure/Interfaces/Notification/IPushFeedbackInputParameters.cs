namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// The recipients whose push feedback is checked (none: all).
    /// </summary>
    public interface IPushFeedbackInputParameters
    {
        IPushNotificationRecipient PushData { get; set; }
    }
}
