using WeR.Infrastructure.Enums.Adl;

namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// A paired device's battery status.
    /// </summary>
    public interface IPairedDeviceBatteryStatusServerEvent : IServerEvent, IServerEventStateChanging
    {
        BatteryStatusEnum BatteryStatus { get; set; }
    }
}
