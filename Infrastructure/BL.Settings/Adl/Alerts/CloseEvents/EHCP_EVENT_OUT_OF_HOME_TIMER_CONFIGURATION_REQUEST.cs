/*
 * A request about the out-of-home timer, preset to EHCP_OUT_OF_HOME_TIMER_CONFIGURATION_REQUEST;
 * its minutes since leaving home stay 0 when the event JSON lacks them.
 */
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Settings.Adl.Alerts.CloseEvents
{
    public class EHCP_EVENT_OUT_OF_HOME_TIMER_CONFIGURATION_REQUEST : EHCP_EVENT_MESSAGE, IEHCP_EVENT_OUT_OF_HOME_TIMER_CONFIGURATION_REQUEST
    {
        public EHCP_EVENT_OUT_OF_HOME_TIMER_CONFIGURATION_REQUEST() => ehcpEvent = EHCP_EVENT.EHCP_OUT_OF_HOME_TIMER_CONFIGURATION_REQUEST;

        public int timeSinceMonitoredUserleftHomeMinutes { get; set; }
    }
}
