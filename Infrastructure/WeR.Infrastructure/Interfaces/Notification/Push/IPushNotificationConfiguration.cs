namespace WeR.Infrastructure.Interfaces.Notification.Push
{
    /// <summary>
    /// How to reach one push service for one application.
    /// </summary>
    public interface IPushNotificationConfiguration
    {
        string Name { get; set; }
        string Url { get; set; }
        string SoundFile { get; set; }
        string ApplicationId { get; set; }
        string ServerKey { get; set; }
        string AlertButtonText { get; set; }
        string AlertBadge { get; set; }
        string Path { get; set; }
        string CertificatePassword { get; set; }
    }
}
