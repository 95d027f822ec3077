namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// Builds the push message of an alert for the users it can handle.
    /// </summary>
    public interface IPushNotificationInputMessageBuilder
    {
        IPushNotificationInputMessage Build(PushNotificationInputMessageBuilderInput input);
        bool CanHandle(PushNotificationInputMessageBuilderInput input);
        int Priority { get; }
    }
}
