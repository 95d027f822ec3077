/*
 * Declares no members beyond the shared EHCP event message base it derives from.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Smpp
{
    public class EHCP_MOBILE_APPLICATION_STATUS : global::BL.Settings.Adl.Alerts.CloseEvents.EHCP_EVENT_MESSAGE, IEHCP_MOBILE_APPLICATION_STATUS
    {
    }
}
