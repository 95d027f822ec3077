/*
 * Picks the event-specific push message filler that matches a message builder input.
 */
namespace WeR.Infrastructure.Interfaces.Notification
{
    public interface IPushNotificationInputMessageBuilderEventFactory
    {
        IPushNotificationInputMessageBuilderEvent GetMessageBuilderEvent(PushNotificationInputMessageBuilderInput input);
    }
}
