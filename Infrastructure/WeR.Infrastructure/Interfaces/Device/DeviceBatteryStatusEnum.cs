namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// The battery state of a device, as its number is stored.
    /// </summary>
    public enum DeviceBatteryStatusEnum
    {
    }
}
