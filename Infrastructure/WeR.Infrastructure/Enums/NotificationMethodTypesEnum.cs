namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// A way a user can be notified of an event.
    /// </summary>
    public enum NotificationMethodTypesEnum
    {
        Alert
    }
}
