/*
 * Adds no fields to EHCP_EVENT_MESSAGE and presets no ehcpEvent.
 */
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Settings.Adl.Alerts.CloseEvents
{
    public class EhcpEventDestinationUnreachableOpen : EHCP_EVENT_MESSAGE, IEHCP_EVENT_DESTINATION_UNREACHABLE_OPEN
    {
    }
}
