using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.Notification;

namespace WeR.DataAccess
{
    public class NotificationsDataAccess : INotificationsDataAccess
    {
        /// <summary>Keeps the push token and push type of the user's mobile application (application type and device).</summary>
        public void SetPushToken(int userId, PushNotificationDataDto pushNotificationData, ContextMetaDataDto deviceMetaData) => SqlDataAccess.Execute(
            "INSERT INTO MobilePushTokens (MobileApplicationId, PushType, PushToken) SELECT Id, @PushType, @PushToken FROM MobileApplications " +
            "WHERE UserId = @UserId AND ApplicationType = @ApplicationType AND DeviceIdentifier = @DeviceIdentifier " +
            "ON CONFLICT (MobileApplicationId) DO UPDATE SET PushType = excluded.PushType, PushToken = excluded.PushToken, DelayMinutes = 0",
            ("UserId", userId), ("PushType", pushNotificationData.PushType.ToString()), ("PushToken", pushNotificationData.PushToken),
            ("ApplicationType", pushNotificationData.ApplicationType), ("DeviceIdentifier", pushNotificationData.DeviceIdentifier));

        /// <summary>Forgets the push tokens (the push service no longer takes them).</summary>
        public void RemoveTokens(List<string> tokens) => SqlDataAccess.Execute(
            "DELETE FROM MobilePushTokens WHERE PushToken = ANY(@Tokens)", ("Tokens", tokens.ToArray()));

        /// <summary>Holds back the periodic pushes to each token for its minutes, from now.</summary>
        public void SetTokensDelay(Dictionary<string, int> tokensDelay) => SqlDataAccess.Execute(
            "UPDATE MobilePushTokens t SET DelayMinutes = d.value::int, DelaySetUtc = timezone('utc', now()) FROM jsonb_each_text(@Delays::jsonb) d WHERE t.PushToken = d.key",
            ("Delays", JsonConvert.SerializeObject(tokensDelay)));

        /// <summary>The account's resident (the panel's user of role Resident) and vendor, with the vendor's names by language; null for no such account.</summary>
        public UserNotificationDbDataDto GetUserNotificationDbDataDto(string panelAccount) => SqlDataAccess.QueryFirst(
            "SELECT u.FirstName, u.LastName, u.HomePhone, u.Address, u.Gender, v.VendorName, v.ServiceProviderEmail, " +
            "(SELECT json_object_agg(l.LanguageKey, n.Name) FROM VendorNames n JOIN Languages l ON l.LanguageId = n.LanguageId WHERE n.VendorId = v.VendorId)::text AS Names " +
            "FROM Accounts a JOIN Panels p ON p.AccountNumber = a.AccountNumber LEFT JOIN Vendors v ON v.VendorId = a.VendorId " +
            "LEFT JOIN (PanelUsers pu JOIN Users u ON u.UserId = pu.UserId AND u.Role = 'Resident') ON pu.PanelId = p.PanelId WHERE a.AccountNumber = @Account",
            r => new UserNotificationDbDataDto
            {
                Resident = new NotificationResidentDataDto
                {
                    FirstName = r.Value<string>("FirstName"),
                    LastName = r.Value<string>("LastName"),
                    HomePhoneNumber = r.Value<string>("HomePhone"),
                    Address = r.Value<string>("Address"),
                    Gender = r.Value<GenderType>("Gender")
                },
                Vendor = new NotificationVendorDataDto
                {
                    Name = r.Value<string>("VendorName"),
                    ServiceProviderEmail = r.Value<string>("ServiceProviderEmail"),
                    NamesByCulture = JsonConvert.DeserializeObject<Dictionary<string, string>>(r.Value<string>("Names") ?? "{}")
                }
            }, ("Account", panelAccount));

        /// <summary>Where the resident was last seen: the room (device label) of the panel's last activity, and when.</summary>
        public string GetLastLocationPro(int panelId, CultureInfo cultureInfo) => LastActivity(panelId, cultureInfo, true);

        /// <summary>When the resident was last seen active: the time of the panel's last activity.</summary>
        public string GetLastLocationFamily(int panelId, CultureInfo cultureInfo) => LastActivity(panelId, cultureInfo, false);

        private static string LastActivity(int panelId, CultureInfo cultureInfo, bool withRoom) => SqlDataAccess.QueryFirst(
            "SELECT d.Label, a.DateTime FROM ActvtTbl a LEFT JOIN Devices d ON d.PanelId = a.CpId AND d.DeviceId = a.iDevRoomId WHERE a.CpId = @PanelId ORDER BY a.DateTime DESC LIMIT 1",
            r => $"{(withRoom ? r.Value<string>("Label") + " " : "")}{r.Value<DateTime>("DateTime").ToString("g", cultureInfo)}", ("PanelId", panelId));

        /// <summary>
        /// The phone numbers (SMS) or e-mail addresses of the panel's active users who get the messages of the logical event,
        /// by their languages (culture names; a user without one: language 1).
        /// </summary>
        public Dictionary<string, List<string>> GetDestinationAndLanguagesForNotification(int panelId, MessageTypesEnum messageType, int logicalEvent) => SqlDataAccess.Query(
            "SELECT l.LanguageKey, CASE n.MessageType WHEN 'SMS' THEN u.MobilePhone ELSE u.Email END AS Destination FROM PanelUserNotifications n " +
            "JOIN Users u ON u.UserId = n.UserId AND NOT u.Deactivated JOIN Languages l ON l.LanguageId = COALESCE(u.LanguageId, 1) " +
            "WHERE n.PanelId = @PanelId AND n.MessageType = @MessageType AND n.LogicalEvent = @LogicalEvent ORDER BY u.UserId",
            r => (Language: r.Value<string>("LanguageKey"), Destination: r.Value<string>("Destination")),
            ("PanelId", panelId), ("MessageType", messageType.ToString()), ("LogicalEvent", logicalEvent))
            .GroupBy(o => o.Language).ToDictionary(o => o.Key, o => o.Select(d => d.Destination).ToList());
    }
}
