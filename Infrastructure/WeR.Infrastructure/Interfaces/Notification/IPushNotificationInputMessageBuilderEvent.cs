using WeR.Infrastructure.Entites.Resources;

namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// Fills the push message of one event code.
    /// </summary>
    public interface IPushNotificationInputMessageBuilderEvent
    {
        bool CanHandle(PushNotificationInputMessageBuilderInput input);
        void FillMessageData(IPushNotificationInputMessage message, PushNotificationInputMessageBuilderInput input, ResourceLocalizedValueDto resourceValueDto);
    }
}
