// Types of WeR.Infrastructure.Interfaces.Notification that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Notification
{
    public interface INotificationLocation
    {
    }

    public interface INotificationSenderInformation
    {
    }
}
