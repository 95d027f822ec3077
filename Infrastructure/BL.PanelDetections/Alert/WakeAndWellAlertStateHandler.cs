/*
 * An alert-state handler keyed on the AWAKE_AND_WELL event code that answers every matching event
 * with OpenOrReport(true).
 */
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.PanelDetections.Alert
{
    /// <summary>The resident's awake-and-well check-in is a report.</summary>
    public class WakeAndWellAlertStateHandler : IAlertStateHandler
    {
        /// <summary>
        /// Matches on the ehcpEvent code rather than an interface; a null SpecificEvent yields
        /// null, which is not equal to the code, so the handler does not run.
        /// </summary>
        public bool ShouldRun(IAlertMsg alertMsg) => alertMsg.SpecificEvent?.ehcpEvent == EHCP_EVENT.AWAKE_AND_WELL;
        public AlertStateHandlerExtResult HandleEventState(IAlertMsg alertMsg, E_AlertType alertType) => AlertStateHandlerExtResult.OpenOrReport(true);
    }
}
