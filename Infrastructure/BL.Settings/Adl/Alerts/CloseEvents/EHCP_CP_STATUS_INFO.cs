/*
 * A panel status event: the constructor presets ehcpEvent to ADL_CP_STATUS_COMM_EX, which
 * FromMessage overwrites if the event JSON has that field.
 */
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Settings.Adl.Alerts.CloseEvents
{
    public class EHCP_CP_STATUS_INFO : EHCP_EVENT_MESSAGE, IEHCP_CP_STATUS_INFO
    {
        public EHCP_CP_STATUS_INFO() => ehcpEvent = EHCP_EVENT.ADL_CP_STATUS_COMM_EX;
    }
}
