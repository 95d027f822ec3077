using System;

namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// One item of a device's state and when it was last updated.
    /// </summary>
    public abstract class DeviceStateItemBase
    {
        public DateTime? UpdatedUtc { get; set; }

        /// <summary>
        /// The state item of the key with the stored value; null when the key has no item or the value does not read.
        /// </summary>
        public static DeviceStateItemBase Load(DeviceStateKeyEnum key, string value, DateTime updatedUtc)
        {
            switch (key)
            {
                case DeviceStateKeyEnum.BatteryStatus:
                    return DeviceStateItem<DeviceBatteryStatusEnum>.Parse(value, updatedUtc);
                default:
                    return null;
            }
        }
    }
}
