/*
 * Gives the notification methods a user chose for one event type on one panel.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;

namespace WeR.Infrastructure.Settings
{
    /// <summary>
    /// Users' notification preferences.
    /// </summary>
    public interface INotificationPreferencesDal
    {
        List<NotificationMethodTypesEnum> GetNotificationMethodsFor(int userId, int panelId, EHCP_EVENT eventType);
    }
}
