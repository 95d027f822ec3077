/*
 * Tells a push send whether to handle feedback; GetDefault gives an instance with it off, the same
 * as a fresh instance.
 */
namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// How a sending is carried out.
    /// </summary>
    public class PushNotificationSendingOperatingInstucationsDto
    {
        public bool HandleFeedback { get; set; }

        public static PushNotificationSendingOperatingInstucationsDto GetDefault()
        {
            return new PushNotificationSendingOperatingInstucationsDto { HandleFeedback = false };
        }
    }
}
