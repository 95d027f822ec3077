/*
 * A sick event whose Description comes from the event JSON; ehcpEvent is not preset.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Settings.Adl.Alerts.CloseEvents
{
    public class EHCP_EVENT_SICK : EHCP_EVENT_MESSAGE, IEHCP_EVENT_SICK
    {
        public string Description { get; set; }
    }
}
