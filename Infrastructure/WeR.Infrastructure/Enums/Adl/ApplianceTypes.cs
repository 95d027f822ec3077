namespace WeR.Infrastructure.Enums.Adl
{
    /// <summary>
    /// The appliance types whose serial-number ranges a vendor holds.
    /// </summary>
    public enum ApplianceTypes
    {
        BleIBeacon,
        LargeClipper,
        SmarTerminalToken
    }
}
