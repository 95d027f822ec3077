namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// What the recipients of a push notification are given as.
    /// </summary>
    public enum PushNotificationRecipientTypeEnum
    {
        Undefined,
        Token
    }
}
