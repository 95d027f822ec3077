namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// The text, sound and extra values of one push notification.
    /// </summary>
    public interface IPushNotificationInputMessage
    {
        string Boby { get; set; }
        string Title { get; set; }
        string Icon { get; set; }
        string SoundFile { get; set; }
        Dictionary<string, string> IrregularBodyValues { get; set; }
        Dictionary<string, string> DataValues { get; set; }
        PushNotificationInputMessagePriority Priority { get; set; }
    }
}
