// Types of BL.Settings.NotificationPreferences that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Settings.NotificationPreferences;

namespace BL.Settings.NotificationPreferences
{
    public class NotificationPreference : INotificationPreference
    {
    }

    public class NotificationPreferences : INotificationPreferences
    {
    }
}
