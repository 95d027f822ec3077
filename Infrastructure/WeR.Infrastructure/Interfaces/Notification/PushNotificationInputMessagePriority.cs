namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// How urgently a push notification is delivered.
    /// </summary>
    public enum PushNotificationInputMessagePriority
    {
        Normal,
        Medium,
        High
    }
}
