using System;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.ServicePackages;

namespace BL.Maintenance.ServicePackages
{
    public class ServicePackagePeriodicNotificationsSettings : IServicePackagePeriodicNotificationsSettings
    {
        public int PushDelayMinutes { get; set; }

        /// <summary>The package's delay, for either answer that asks to slow down (throttling suspected, delay the push).</summary>
        public int CalculatePushDelay(PushNotificationResponseActionEnum responseAction) => PushDelayMinutes;
    }
}
