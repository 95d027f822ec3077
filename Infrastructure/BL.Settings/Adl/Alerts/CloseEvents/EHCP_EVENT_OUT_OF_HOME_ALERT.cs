/*
 * An out-of-home alert preset to EHCP_OUT_OF_HOME_ALERT, with the minutes since the monitored user
 * left and an IsAAOOEventSent that stays null when the event JSON lacks it.
 */
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Settings.Adl.Alerts.CloseEvents
{
    public class EHCP_EVENT_OUT_OF_HOME_ALERT : EHCP_EVENT_MESSAGE, IEHCP_EVENT_OUT_OF_HOME_ALERT
    {
        public EHCP_EVENT_OUT_OF_HOME_ALERT() => ehcpEvent = EHCP_EVENT.EHCP_OUT_OF_HOME_ALERT;

        public int timeSinceMonitoredUserleftHomeMinutes { get; set; }
        public bool? IsAAOOEventSent { get; set; }
    }
}
