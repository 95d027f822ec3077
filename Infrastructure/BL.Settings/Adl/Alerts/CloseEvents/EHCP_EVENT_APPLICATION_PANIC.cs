/*
 * Sets no ehcpEvent, so it stays the enum default unless the event JSON supplies one.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Settings.Adl.Alerts.CloseEvents
{
    public class EHCP_EVENT_APPLICATION_PANIC : EHCP_EVENT_MESSAGE, IEHCP_APPLICATION_PANIC
    {
    }
}
