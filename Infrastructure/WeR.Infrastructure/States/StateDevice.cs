using System;

namespace WeR.Infrastructure.States
{
    /// <summary>
    /// A device in a panel's state.
    /// </summary>
    public class StateDevice
    {
        public int? DeviceType { get; set; }
        public DateTime? DeletedTime { get; set; }
    }
}
