using System;
using System.Collections.Generic;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Settings;

namespace WeR.DataAccess
{
    public class NotificationPreferencesDal : INotificationPreferencesDal
    {
        public List<NotificationMethodTypesEnum> GetNotificationMethodsFor(int userId, int panelId, EHCP_EVENT eventType) => throw new NotImplementedException();
    }
}
