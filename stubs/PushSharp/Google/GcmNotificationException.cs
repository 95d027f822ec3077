// Stand-in for PushSharp (not served): FCM refused a message.
using System;

namespace PushSharp.Google
{
    public class GcmNotificationException : Exception
    {
        public GcmNotificationException(GcmNotification notification, string message)
            : base(message)
        {
            Notification = notification;
        }

        public GcmNotification Notification { get; }
    }
}
