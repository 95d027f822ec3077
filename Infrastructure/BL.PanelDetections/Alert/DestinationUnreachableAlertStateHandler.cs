/*
 * Follows the fault/restore pattern for destination-unreachable events: ShouldRun matches either
 * interface, and HandleEventState passes whether the event is the restore one.
 */
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.PanelDetections.Alert
{
    /// <summary>A dialing destination unreachable is an open alert; reached again, a report.</summary>
    public class DestinationUnreachableAlertStateHandler : IAlertStateHandler
    {
        public bool ShouldRun(IAlertMsg alertMsg) => alertMsg.SpecificEvent is IEHCP_EVENT_DESTINATION_UNREACHABLE_OPEN or IEHCP_EVENT_DESTINATION_UNREACHABLE_RESTORE;
        /// <summary>
        /// Only RESTORE is tested, so an event implementing both interfaces would count as a
        /// report.
        /// </summary>
        public AlertStateHandlerExtResult HandleEventState(IAlertMsg alertMsg, E_AlertType alertType) => AlertStateHandlerExtResult.OpenOrReport(alertMsg.SpecificEvent is IEHCP_EVENT_DESTINATION_UNREACHABLE_RESTORE);
    }
}
