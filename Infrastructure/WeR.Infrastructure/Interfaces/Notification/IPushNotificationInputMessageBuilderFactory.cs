/*
 * Builds a push message from an alert and its target user.
 */
namespace WeR.Infrastructure.Interfaces.Notification
{
    public interface IPushNotificationInputMessageBuilderFactory
    {
        IPushNotificationInputMessage Build(PushNotificationInputMessageBuilderInput input);
    }
}
