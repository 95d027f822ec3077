using System;

namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// Marks the property of a device state that holds the state item of the key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DeviceStateItemTypeAttribute : Attribute
    {
        public DeviceStateItemTypeAttribute(DeviceStateKeyEnum key)
        {
            Key = key;
        }

        public DeviceStateKeyEnum Key { get; }
    }
}
