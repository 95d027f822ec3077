/*
 * Stores and removes push tokens and sets their delays. It also reads what notifications about a
 * panel need: resident and vendor data, the last location and the destinations.
 */
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// Push tokens and the destinations of notifications.
    /// </summary>
    public interface INotificationsDataAccess
    {
        void SetPushToken(int userId, PushNotificationDataDto pushNotificationData, ContextMetaDataDto deviceMetaData);
        void RemoveTokens(List<string> tokens);
        void SetTokensDelay(Dictionary<string, int> tokensDelay);
        UserNotificationDbDataDto GetUserNotificationDbDataDto(string panelAccount);
        /// <summary>
        /// Both last-location readers take the panel id and a culture for the returned text.
        /// </summary>
        string GetLastLocationPro(int panelId, System.Globalization.CultureInfo cultureInfo);
        string GetLastLocationFamily(int panelId, System.Globalization.CultureInfo cultureInfo);
        Dictionary<string, List<string>> GetDestinationAndLanguagesForNotification(int panelId, MessageTypesEnum messageType, int logicalEvent);
    }
}
