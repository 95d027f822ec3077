/*
 * ShouldRun admits both the fault and the restore interfaces, and HandleEventState then tells them
 * apart with the restore test, so the two methods must name matching interfaces.
 */
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.PanelDetections.Alert
{
    /// <summary>A communication channel's fault is an open alert; its restore, a report.</summary>
    public class CommunicationChannelFaultAlertStateHandler : IAlertStateHandler
    {
        public bool ShouldRun(IAlertMsg alertMsg) => alertMsg.SpecificEvent is IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT or IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT_RESTORE;
        /// <summary>
        /// A fault gives OpenOrReport(false) and a restore gives true; alertType plays no part in
        /// the result.
        /// </summary>
        public AlertStateHandlerExtResult HandleEventState(IAlertMsg alertMsg, E_AlertType alertType) => AlertStateHandlerExtResult.OpenOrReport(alertMsg.SpecificEvent is IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT_RESTORE);
    }
}
