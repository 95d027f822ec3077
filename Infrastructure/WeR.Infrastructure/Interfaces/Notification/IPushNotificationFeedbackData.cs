using WeR.Infrastructure.Entites;

namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// A token that the push service reported back on (expired, unknown, ...).
    /// </summary>
    public interface IPushNotificationFeedbackData
    {
        PushTypes PushType { get; set; }
        string ApplicationId { get; set; }
        string Token { get; set; }
        string AdditionalData { get; set; }
    }
}
