using System;
using WeR.Infrastructure.Enums.Adl;

namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// The status a mobile application reports of a paired device.
    /// </summary>
    public interface IDevicePairedStatus
    {
        string DeviceId { get; set; }
        DateTime LastKeepAliveUtc { get; set; }
        BatteryStatusEnum BatteryStatus { get; set; }
    }
}
