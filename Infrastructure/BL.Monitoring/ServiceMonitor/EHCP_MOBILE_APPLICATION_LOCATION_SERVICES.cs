/*
 * An event message that adds one value, the location services status, to what the shared
 * EHCP_EVENT_MESSAGE base carries.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Monitoring.ServiceMonitor
{
    public class EHCP_MOBILE_APPLICATION_LOCATION_SERVICES : global::BL.Settings.Adl.Alerts.CloseEvents.EHCP_EVENT_MESSAGE, IEHCP_MOBILE_APPLICATION_LOCATION_SERVICES
    {
        public LocationStatusTypes LocationsServicesStatus { get; set; }
    }
}
