using WeR.Infrastructure.Entites;

namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// Sends alerts and panel-group dispatches as push notifications and collects push feedback.
    /// </summary>
    public interface IPushNotificationHandler
    {
        void SetPushToken(int userId, PushNotificationDataDto pushNotificationData, ContextMetaDataDto deviceMetaData);
        void SendPushPushNotificationToPanelGroup(string applicationId, PushTypes pushType, int startPanelId, int endPanelId);
        void GetPushNotificationFeedback(string applicationId, PushTypes pushType, int? startPanelId = null, int? endPanelId = null);
        void SendPushNotificationAlert(PushAlertMessageInputParametersDto inputParameters);
    }
}
