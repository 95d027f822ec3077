using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Notification.Filter
{
    /// <summary>
    /// How a user wants to be told about an event of a panel.
    /// </summary>
    public interface INotificationsFilter
    {
        List<NotificationMethodTypesEnum> GetNotificationMethodsFor(int userId, int panelId, EHCP_EVENT eventType);
    }
}
