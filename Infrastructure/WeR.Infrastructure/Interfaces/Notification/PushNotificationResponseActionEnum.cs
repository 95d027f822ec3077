namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// What to do with a token after the push service answered.
    /// </summary>
    public enum PushNotificationResponseActionEnum
    {
        None,
        Remove,
        /// <summary>The APNS sender's name for <see cref="Remove"/>.</summary>
        RemoveToken = Remove,
        ThrottlingSuspect,
        DelayPush
    }
}
