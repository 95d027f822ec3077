/*
 * Sorts location-services events into alert or report: ShouldRun accepts a message only by its
 * specific event type, and HandleEventState decides from the reported status.
 */
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.Communications.EventHub
{
    /// <summary>A phone's location services turned off are an open alert; else a report.</summary>
    public class MobileApplicationLocationServicesEventStateHandler : IAlertStateHandler
    {
        public bool ShouldRun(IAlertMsg alertMsg) => alertMsg.SpecificEvent is IEHCP_MOBILE_APPLICATION_LOCATION_SERVICES;
        /// <summary>
        /// The cast throws unless ShouldRun held; any status other than Off, unknown values
        /// included, passes true.
        /// </summary>
        public AlertStateHandlerExtResult HandleEventState(IAlertMsg alertMsg, E_AlertType alertType) => AlertStateHandlerExtResult.OpenOrReport(((IEHCP_MOBILE_APPLICATION_LOCATION_SERVICES)alertMsg.SpecificEvent).LocationsServicesStatus != LocationStatusTypes.Off);
    }
}
