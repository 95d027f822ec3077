/*
 * Defines a settable push feedback record with push type, application id, token and extra data,
 * plus a list of such records that can append a whole array at once.
 */
using System.Collections.Generic;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Interfaces.Notification;

namespace BL.Notifications.Push
{
    public class PushNotificationFeedbackData : IPushNotificationFeedbackData
    {
        public PushTypes PushType { get; set; }
        public string ApplicationId { get; set; }
        public string Token { get; set; }
        public string AdditionalData { get; set; }
    }

    public class PushNotificationFeedbackDataBulk : List<IPushNotificationFeedbackData>, IPushNotificationFeedbackDataBulk
    {
        public void AddMultiple(IPushNotificationFeedbackData[] pushNotificationFeedbackData)
        {
            // Items are appended in array order after existing ones; a null array throws
            // ArgumentNullException.
            base.AddRange(pushNotificationFeedbackData);
        }
    }
}
