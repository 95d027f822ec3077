/*
 * Matches paired-device communication-OK events by event code, and HandleEventState gives each one
 * the same fixed true result, whatever the alert type.
 */
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.Communications.EventHub
{
    /// <summary>A paired device communicating again is a report.</summary>
    public class PairedDeviceCommunicationOkEventStateHandler : IAlertStateHandler
    {
        /// <summary>
        /// A null SpecificEvent makes the comparison false rather than throwing.
        /// </summary>
        public bool ShouldRun(IAlertMsg alertMsg) => alertMsg.SpecificEvent?.ehcpEvent == EHCP_EVENT.PAIRED_DEVICE_COMMUNICATION_OK;
        public AlertStateHandlerExtResult HandleEventState(IAlertMsg alertMsg, E_AlertType alertType) => AlertStateHandlerExtResult.OpenOrReport(true);
    }
}
