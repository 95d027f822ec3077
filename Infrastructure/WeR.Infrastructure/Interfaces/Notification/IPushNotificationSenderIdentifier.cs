using WeR.Infrastructure.Entites;

namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// The push service and application that a sender sends through.
    /// </summary>
    public interface IPushNotificationSenderIdentifier
    {
        PushTypes PushType { get; set; }
        string ApplicationId { get; set; }
    }
}
