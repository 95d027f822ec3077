using WeR.Infrastructure.Enums.Adl;

namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// The battery status of a paired device.
    /// </summary>
    public interface IEHCP_PAIRED_DEVICE_BATTERY_STATUS : IEHCP_EVENT_MESSAGE
    {
        BatteryStatusEnum BatteryStatus { get; set; }
    }
}
