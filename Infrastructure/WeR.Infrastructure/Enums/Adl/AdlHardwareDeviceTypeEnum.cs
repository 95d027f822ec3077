namespace WeR.Infrastructure.Enums.Adl
{
    /// <summary>
    /// The hardware kind of a paired device.
    /// </summary>
    public enum AdlHardwareDeviceTypeEnum
    {
        BleIBeacon,
        LargeClipper,
        SmarTerminalToken
    }
}
