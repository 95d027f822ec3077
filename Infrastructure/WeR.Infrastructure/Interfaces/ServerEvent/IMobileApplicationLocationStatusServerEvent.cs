using WeR.Infrastructure.Enums.Adl;

namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// A mobile application's location-services status.
    /// </summary>
    public interface IMobileApplicationLocationStatusServerEvent : IServerEvent, IServerEventStateChanging
    {
        LocationStatusTypes LocationsServicesStatus { get; set; }
    }
}
