namespace WeR.Infrastructure.Enums.Adl
{
    /// <summary>
    /// The kind of a device of an ADL account.
    /// </summary>
    public enum AdlDeviceTypeEnum
    {
        Unknown,
        Camera,
        EziArm,
        Gateway,
        HardWire,
        IpCamera,
        Lrrcd,
        Mobile,
        PIR,
        Postman,
        Sensor,
        Wifi,
        Zeus,
        ZeusUi,
        Zigbee
    }
}
