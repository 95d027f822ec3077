namespace WeR.Infrastructure.Enums.AdlEventModel
{
    /// <summary>
    /// The device family of an alert's device type.
    /// </summary>
    public static class DeviceTypeExtensions
    {
        /// <summary>
        /// The host (the panel itself) is the control panel; every other device is an on/off device.
        /// </summary>
        public static AlertDeviceFamily GetDeviceFamily(this DEVICE_TYPE deviceType)
        {
            return deviceType == DEVICE_TYPE.RFD_HOST ? AlertDeviceFamily.ControlPanel : AlertDeviceFamily.OnOff;
        }
    }
}
