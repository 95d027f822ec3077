namespace WeR.Infrastructure.Enums.AdlEventModel
{
    /// <summary>
    /// The device type of an alert message.
    /// </summary>
    public enum DEVICE_TYPE
    {
        RFD_HOST,
        Sensor_RF_Default,
        VPD
    }
}
