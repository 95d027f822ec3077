using System;

namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// A paired device's keep-alive.
    /// </summary>
    public interface IPairedDeviceKeepAliveServerEvent : IServerEvent
    {
        DateTime LastKeepAliveUtc { get; set; }
    }
}
