using System;

namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// One item of a device's state: its value and when it was last updated.
    /// </summary>
    public class DeviceStateItem<T> : DeviceStateItemBase where T : struct, Enum
    {
        public T? Value { get; set; }

        /// <summary>
        /// The item of a stored value (the member's name or number); null when it does not read.
        /// </summary>
        public static DeviceStateItem<T> Parse(string value, DateTime updatedUtc)
        {
            if (!Enum.TryParse(value, true, out T parsed))
            {
                return null;
            }

            return new DeviceStateItem<T> { Value = parsed, UpdatedUtc = updatedUtc };
        }
    }
}
