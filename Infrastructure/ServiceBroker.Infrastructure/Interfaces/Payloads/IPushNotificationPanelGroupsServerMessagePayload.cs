using WeR.Infrastructure.Entites;

namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// Push notifications to dispatch to the mobile applications of a range of panels.
    /// </summary>
    public interface IPushNotificationPanelGroupsServerMessagePayload : IServerMessagePayload
    {
        string ApplicationId { get; set; }
        PushTypes PushType { get; set; }
        int StartPanelId { get; set; }
        int EndPanelId { get; set; }
    }
}
