// Stand-in for PushSharp (not served): the push service no longer knows the device token.
using System;

namespace PushSharp.Core
{
    public class DeviceSubscriptionExpiredException : Exception
    {
        public DeviceSubscriptionExpiredException(object notification)
            : base("Device subscription has expired")
        {
            Notification = notification;
            ExpiredAt = DateTime.UtcNow;
        }

        public object Notification { get; }
        public string OldSubscriptionId { get; set; }
        public string NewSubscriptionId { get; set; }
        public DateTime ExpiredAt { get; set; }
    }
}
