namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// Who a push notification goes to and what it says.
    /// </summary>
    public interface IPushNotificationInputParameters
    {
        IPushNotificationRecipient PushData { get; set; }
        IPushNotificationInputMessage Message { get; set; }
    }
}
