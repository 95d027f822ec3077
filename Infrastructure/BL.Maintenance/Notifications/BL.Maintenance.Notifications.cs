// Types of BL.Maintenance.Notifications that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Notification;

namespace BL.Maintenance.Notifications
{
    public class NotificationLocation : INotificationLocation
    {
    }
}
