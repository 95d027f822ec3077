/*
 * Carries the failed email's Destination, read from the event JSON; no ehcpEvent is preset.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Settings.Adl.Alerts.CloseEvents
{
    public class EHCP_EVENT_EMAIL_NOTIFICATION_FAILED : EHCP_EVENT_MESSAGE, IEHCP_EVENT_EMAIL_NOTIFICATION_FAILED
    {
        public string Destination { get; set; }
    }
}
