using System;
using System.Collections.Generic;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Settings;

namespace WeR.DataAccess
{
    public class NotificationPreferencesDal : INotificationPreferencesDal
    {
        /// <summary>How the user wants to be told of the panel's events of the type (none: not at all).</summary>
        public List<NotificationMethodTypesEnum> GetNotificationMethodsFor(int userId, int panelId, EHCP_EVENT eventType) => SqlDataAccess.Query(
            "SELECT Method FROM NotificationPreferences WHERE UserId = @UserId AND PanelId = @PanelId AND EhcpEvent = @EventType",
            r => r.Value<NotificationMethodTypesEnum>("Method"), ("UserId", userId), ("PanelId", panelId), ("EventType", eventType));
    }
}
