namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// The outcome of sending a push notification.
    /// </summary>
    public interface IPushNotificationResult
    {
        PushNotificationResultTypeEnum ResponseType { get; set; }
    }
}
