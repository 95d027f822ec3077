using WeR.Infrastructure.Entites;

namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// A push-feedback check for an application (a range of panels, or all).
    /// </summary>
    public interface IPushNotificationFeedbackServerMessagePayload : IServerMessagePayload
    {
        string ApplicationId { get; set; }
        PushTypes PushType { get; set; }
        int? StartPanelId { get; set; }
        int? EndPanelId { get; set; }
    }
}
