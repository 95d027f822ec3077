using System;

namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// A device with its state items.
    /// </summary>
    public interface IDeviceState : IDeviceAdl
    {
        /// <summary>
        /// Sets the state item of the key from its stored value.
        /// </summary>
        void LoadValue(DeviceStateKeyEnum key, string value, DateTime updatedUtc);
    }
}
