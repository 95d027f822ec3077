/*
 * An EHCP_EVENT_MESSAGE whose constructor sets ehcpEvent to EVENT_EHCP_DEVICES_STATUS_INFO_IT3, so
 * every new instance already carries its event kind.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Parsing.PanelInformation
{
    public class EHCP_DEVICES_STATUS_INFO_IT3 : global::BL.Settings.Adl.Alerts.CloseEvents.EHCP_EVENT_MESSAGE, IEHCP_DEVICES_STATUS_INFO_IT3
    {
        public EHCP_DEVICES_STATUS_INFO_IT3() => ehcpEvent = EHCP_EVENT.EVENT_EHCP_DEVICES_STATUS_INFO_IT3;
    }
}
