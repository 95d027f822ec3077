namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// An item of a device's state.
    /// </summary>
    public enum DeviceStateKeyEnum
    {
        BatteryStatus
    }
}
