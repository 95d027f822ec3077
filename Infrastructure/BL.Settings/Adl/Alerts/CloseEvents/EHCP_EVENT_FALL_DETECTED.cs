/*
 * A fall event preset to FALL_DETECTED, adding the RssiLevel that FromMessage reads from the event
 * JSON with the base fields.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Settings.Adl.Alerts.CloseEvents
{
    public class EHCP_EVENT_FALL_DETECTED : EHCP_EVENT_MESSAGE, IEHCP_EVENT_FALL_DETECTED
    {
        public EHCP_EVENT_FALL_DETECTED() => ehcpEvent = EHCP_EVENT.FALL_DETECTED;

        public int RssiLevel { get; set; }
    }
}
