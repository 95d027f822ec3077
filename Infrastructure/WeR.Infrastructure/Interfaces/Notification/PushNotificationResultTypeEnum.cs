/*
 * The outcome of a push send; Undefined is the default value.
 */
namespace WeR.Infrastructure.Interfaces.Notification
{
    public enum PushNotificationResultTypeEnum
    {
        Undefined,
        Success,
        Error
    }
}
