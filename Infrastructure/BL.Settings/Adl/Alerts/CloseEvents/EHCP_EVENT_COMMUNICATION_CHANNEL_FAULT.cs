/*
 * A communication channel fault event: the constructor presets ehcpEvent, and FromMessage fills
 * Channel, Reason and TimeSinceFailure from matching property names in the event JSON.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Settings.Adl.Alerts.CloseEvents
{
    public class EHCP_EVENT_COMMUNICATION_CHANNEL_FAULT : EHCP_EVENT_MESSAGE, IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT
    {
        public EHCP_EVENT_COMMUNICATION_CHANNEL_FAULT() => ehcpEvent = EHCP_EVENT.COMMUNICATION_CHANNEL_FAULT;

        public PanelCommunicationModuleTypes Channel { get; set; }
        public string Reason { get; set; }
        public int TimeSinceFailure { get; set; }
    }
}
