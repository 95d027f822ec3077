/*
 * Adds nothing to EHCP_EVENT_MESSAGE except the IEHCP_CHANGE_LOCK_STATUS_INFORMATION interface,
 * and sets no ehcpEvent.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Parsing.PanelInformation
{
    public class EHCP_CHANGE_LOCK_STATUS_INFORMATION : global::BL.Settings.Adl.Alerts.CloseEvents.EHCP_EVENT_MESSAGE, IEHCP_CHANGE_LOCK_STATUS_INFORMATION
    {
    }
}
