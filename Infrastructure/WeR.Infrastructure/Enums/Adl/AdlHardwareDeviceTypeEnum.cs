namespace WeR.Infrastructure.Enums.Adl
{
    /// <summary>
    /// The hardware kind of an ADL device.
    /// </summary>
    public enum AdlHardwareDeviceTypeEnum
    {
        BleIBeacon,
        LargeClipper,
        SmarTerminalToken
    }
}
