/*
 * Pairs an Apple push notification with the response action taken for it, and renders both as one
 * readable line.
 */
using PushSharp.Apple;
using System;
using WeR.Infrastructure.Interfaces.Notification;

namespace BL.Notifications.Push
{
    internal class ApnsPushNotificationResponseDto
    {
        public ApnsNotification Notification { get; set; }
        public PushNotificationResponseActionEnum NotificationResponseActionEnum { get; set; }

        public override string ToString()
        {
            // Notification must be set first, since a null Notification makes this call throw.
            return string.Format("Action {0} for Notification {1}", NotificationResponseActionEnum.ToString(), Notification.ToString());
        }
    }
}
