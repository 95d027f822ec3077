// Types of WeR.Infrastructure.Interfaces.Settings.NotificationPreferences that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Settings.NotificationPreferences
{
    public interface IAccountComplianceNotification
    {
    }

    public interface INotificationPreference
    {
    }

    public interface INotificationPreferences
    {
    }

    public interface IVendorSettingsNotificationsSettings
    {
    }
}
