namespace WeR.Infrastructure.Enums.AdlEventModel
{
    /// <summary>
    /// The channel a notification message goes by.
    /// </summary>
    public enum NotificationTypes
    {
        Email,
        SMS,
        Push
    }
}
