/*
 * A low activity alert preset to ADL_ACTIVITY_FUNCTION, whose ActivityInfoReport holds a resident
 * low activity report rather than a plain value.
 */
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Reports;

namespace BL.Settings.Adl.Alerts.CloseEvents
{
    public class EHCP_EVENT_LOW_ACTIVITY_ALERT : EHCP_EVENT_MESSAGE, IEHCP_EVENT_LOW_ACTIVITY_ALERT
    {
        public EHCP_EVENT_LOW_ACTIVITY_ALERT() => ehcpEvent = EHCP_EVENT.ADL_ACTIVITY_FUNCTION;

        public IResidentLowActivityReport ActivityInfoReport { get; set; }
    }
}
