/*
 * Gives back the notification methods a user has chosen for one panel and event type, by passing
 * the request straight to the preferences data layer.
 */
namespace BL.Notifications.Filter
{
    using System.Collections.Generic;

    using PostSharp.Patterns.Diagnostics;

    using WeR.Infrastructure.Enums;
    using AdlEventModel = WeR.Infrastructure.Enums.AdlEventModel;
    using WeR.Infrastructure.Interfaces.Notification.Filter;
    using WeR.Infrastructure.Settings;

    [Log]
    public class NotificationsFilter : INotificationsFilter
    {
        private readonly INotificationPreferencesDal _notificationPreferencesDal;

        public NotificationsFilter(INotificationPreferencesDal notificationPreferencesDal)
        {
            _notificationPreferencesDal = notificationPreferencesDal;
        }

        /// <summary>
        /// The list comes straight from the data layer with no filtering or copying here.
        /// </summary>
        public List<NotificationMethodTypesEnum> GetNotificationMethodsFor(
            int userId,
            int panelId,
            AdlEventModel.EHCP_EVENT eventType)
        {
            return _notificationPreferencesDal.GetNotificationMethodsFor(userId, panelId, eventType);
        }
    }
}
