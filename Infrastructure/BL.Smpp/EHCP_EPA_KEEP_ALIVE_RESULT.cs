/*
 * An event message on the shared EHCP base that adds the UTC time of the last keep-alive.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Smpp
{
    public class EHCP_EPA_KEEP_ALIVE_RESULT : global::BL.Settings.Adl.Alerts.CloseEvents.EHCP_EVENT_MESSAGE, IEHCP_EPA_KEEP_ALIVE
    {
        public DateTime LastKeepAliveUtc { get; set; }
    }
}
