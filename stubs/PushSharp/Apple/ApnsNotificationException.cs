// Stand-in for PushSharp (not served): APNS refused a notification.
using System;

namespace PushSharp.Apple
{
    public class ApnsNotificationException : Exception
    {
        public ApnsNotificationException(ApnsNotificationErrorStatusCode errorStatusCode, ApnsNotification notification)
            : base($"Notification Failed: {errorStatusCode}")
        {
            ErrorStatusCode = errorStatusCode;
            Notification = notification;
        }

        public ApnsNotificationErrorStatusCode ErrorStatusCode { get; }
        public ApnsNotification Notification { get; }
    }
}
