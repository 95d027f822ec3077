/*
 * Matches keep-alive events by event code and answers each one with the same fixed true result,
 * whatever the alert type.
 */
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.Communications.EventHub
{
    /// <summary>A paired device's keep-alive is a report.</summary>
    public class PairedDeviceKeepAliveEventStateHandler : IAlertStateHandler
    {
        /// <summary>
        /// Null-conditional access, so a message without a specific event is skipped.
        /// </summary>
        public bool ShouldRun(IAlertMsg alertMsg) => alertMsg.SpecificEvent?.ehcpEvent == EHCP_EVENT.EPA_KEEP_ALIVE;
        public AlertStateHandlerExtResult HandleEventState(IAlertMsg alertMsg, E_AlertType alertType) => AlertStateHandlerExtResult.OpenOrReport(true);
    }
}
