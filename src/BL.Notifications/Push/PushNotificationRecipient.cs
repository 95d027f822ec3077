/*
 * Holds a push notification's recipient type and list of recipient ids, which start as Undefined
 * and empty; ids are added singly or in bulk and read back joined or counted.
 */
using System.Collections.Generic;
using BL.Notifications.Push;
using WeR.Infrastructure.Interfaces.Notification;

namespace BL.Notifications.Push
{
    public class PushNotificationRecipient : IPushNotificationRecipient
    {
        public PushNotificationRecipient()
        {
            // The list starts empty, so GetRecipientsAsString returns an empty string until ids
            // are added.
            Recipients = new List<string>();
            RecipientType = PushNotificationRecipientTypeEnum.Undefined;
        }
        public PushNotificationRecipientTypeEnum RecipientType { get; set; }

        public List<string> Recipients { get; private set; }

        public void AddRecipient(string recipientId)
        {
            Recipients.Add(recipientId);
        }

        public void AddRecipients(IEnumerable<string> recipientIds)
        {
            Recipients.AddRange(recipientIds);
        }

        public string GetRecipientsAsString()
        {
            return string.Join(",", Recipients);
        }

        /// <summary>
        /// True only for two or more ids, duplicates included, since Count is checked without
        /// de-duplication.
        /// </summary>
        public bool HasMultipleRecipients()
        {
            return Recipients.Count > 1;
        }

        public override string ToString()
        {
            try
            {
                var sb = new System.Text.StringBuilder();
                sb.AppendLine(string.Format("RecipientType: {0}", RecipientType));
                // Uses semicolons here, unlike the commas in GetRecipientsAsString.
                sb.AppendLine(string.Format("Recipients: {0}", string.Join(";", Recipients)));
                return sb.ToString();
            }
            catch { }
            return string.Empty;
        }
    }
}
