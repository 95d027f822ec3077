/*
 * An alert-state handler that picks out lock-status change events by interface and answers each of
 * them with OpenOrReport(true), the same value that the restore handlers pass for restores.
 */
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.PanelDetections.Alert
{
    /// <summary>A change of a lock's status is a report.</summary>
    public class ChangeLockStatusAlertStateHandler : IAlertStateHandler
    {
        /// <summary>
        /// Matching is by interface, so any event class implementing it qualifies; a null
        /// SpecificEvent fails the is test.
        /// </summary>
        public bool ShouldRun(IAlertMsg alertMsg) => alertMsg.SpecificEvent is IEHCP_CHANGE_LOCK_STATUS_INFORMATION;
        public AlertStateHandlerExtResult HandleEventState(IAlertMsg alertMsg, E_AlertType alertType) => AlertStateHandlerExtResult.OpenOrReport(true);
    }
}
