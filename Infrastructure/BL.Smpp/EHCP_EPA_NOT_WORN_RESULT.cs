/*
 * Adds no members to the shared EHCP event message base it extends.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Smpp
{
    public class EHCP_EPA_NOT_WORN_RESULT : global::BL.Settings.Adl.Alerts.CloseEvents.EHCP_EVENT_MESSAGE, IEHCP_EPA_NOT_WORN
    {
    }
}
