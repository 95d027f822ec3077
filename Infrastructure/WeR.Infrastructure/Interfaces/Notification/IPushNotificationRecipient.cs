/*
 * Holds recipient ids in one list, added singly or in bulk, with a type saying what the ids are.
 */
namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// The recipients of a push notification.
    /// </summary>
    public interface IPushNotificationRecipient
    {
        PushNotificationRecipientTypeEnum RecipientType { get; set; }
        List<string> Recipients { get; }
        void AddRecipient(string recipientId);
        void AddRecipients(IEnumerable<string> recipientIds);
        string GetRecipientsAsString();
        bool HasMultipleRecipients();
    }
}
