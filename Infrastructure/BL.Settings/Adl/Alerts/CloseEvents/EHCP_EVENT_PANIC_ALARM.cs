/*
 * A panic alarm whose panic type and radio percentage come from the event JSON; ehcpEvent is not
 * preset.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Settings.Adl.Alerts.CloseEvents
{
    public class EHCP_EVENT_PANIC_ALARM : EHCP_EVENT_MESSAGE, IEHCP_PANIC_ALARM
    {
        public PanicType alertPanicType { get; set; }
        public int rssRadioPercentage { get; set; }
    }
}
