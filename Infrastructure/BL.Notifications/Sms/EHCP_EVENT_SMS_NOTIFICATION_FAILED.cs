/*
 * An event message that adds the failed SMS destination string to the shared EHCP_EVENT_MESSAGE
 * fields.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Notifications.Sms
{
    public class EHCP_EVENT_SMS_NOTIFICATION_FAILED : global::BL.Settings.Adl.Alerts.CloseEvents.EHCP_EVENT_MESSAGE, IEHCP_EVENT_SMS_NOTIFICATION_FAILED
    {
        public string Destination { get; set; }
    }
}
