using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;

namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// Conversions of activity types.
    /// </summary>
    public static class ActvtTypesExtensions
    {
        /// <summary>
        /// The alert device type of a device by its activity type and hardware: the smart terminal token and the
        /// worn buttons (pendant, panic, SOS) are personal devices, every other device an RF sensor.
        /// </summary>
        public static DEVICE_TYPE GetBaseDeviceType(this ActvtTypes activityType, AdlHardwareDeviceTypeEnum hardwareDeviceType)
        {
            if (hardwareDeviceType == AdlHardwareDeviceTypeEnum.SmarTerminalToken)
            {
                return DEVICE_TYPE.VPD;
            }

            switch (activityType)
            {
                case ActvtTypes.ACTVT_PENDANT:
                case ActvtTypes.ACTVT_PANIC:
                case ActvtTypes.ACTVT_SOS:
                    return DEVICE_TYPE.VPD;
                default:
                    return DEVICE_TYPE.Sensor_RF_Default;
            }
        }
    }
}
