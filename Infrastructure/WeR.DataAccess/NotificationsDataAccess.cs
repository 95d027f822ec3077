using System;
using System.Collections.Generic;
using System.Globalization;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.Notification;

namespace WeR.DataAccess
{
    public class NotificationsDataAccess : INotificationsDataAccess
    {
        public void SetPushToken(int userId, PushNotificationDataDto pushNotificationData, ContextMetaDataDto deviceMetaData) => throw new NotImplementedException();
        public void RemoveTokens(List<string> tokens) => throw new NotImplementedException();
        public void SetTokensDelay(Dictionary<string, int> tokensDelay) => throw new NotImplementedException();
        public UserNotificationDbDataDto GetUserNotificationDbDataDto(string panelAccount) => throw new NotImplementedException();
        public string GetLastLocationPro(int panelId, CultureInfo cultureInfo) => throw new NotImplementedException();
        public string GetLastLocationFamily(int panelId, CultureInfo cultureInfo) => throw new NotImplementedException();
        public Dictionary<string, List<string>> GetDestinationAndLanguagesForNotification(int panelId, MessageTypesEnum messageType, int logicalEvent) => throw new NotImplementedException();
    }
}
