namespace WeR.Infrastructure.Enums.Adl
{
    /// <summary>
    /// The battery status of a paired device.
    /// </summary>
    public enum BatteryStatusEnum
    {
        OK,
        Low9Volt
    }
}
