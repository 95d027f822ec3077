using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// A mobile application reported its status.
    /// </summary>
    public interface IMobileApplicationStatusServerEvent : IServerEvent
    {
        IMobileApplicationStatus ApplicationStatus { get; set; }
        List<IDevicePairedStatus> DevicesStatus { get; set; }
    }
}
