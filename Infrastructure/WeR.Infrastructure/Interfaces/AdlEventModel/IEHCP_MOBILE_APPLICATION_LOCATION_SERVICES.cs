using WeR.Infrastructure.Enums.Adl;

namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// The location-services status of a mobile application.
    /// </summary>
    public interface IEHCP_MOBILE_APPLICATION_LOCATION_SERVICES : IEHCP_EVENT_MESSAGE
    {
        LocationStatusTypes LocationsServicesStatus { get; set; }
    }
}
