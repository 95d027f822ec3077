/*
 * A device technical event with a Description from the event JSON and no preset ehcpEvent.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Settings.Adl.Alerts.CloseEvents
{
    public class EHCP_EVENT_TECH_DEVICE : EHCP_EVENT_MESSAGE, IEHCP_EVENT_TECH_DEVICE
    {
        public string Description { get; set; }
    }
}
