using System;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.ServicePackages;

namespace BL.Maintenance.ServicePackages
{
    public class ServicePackagePeriodicNotificationsSettings : IServicePackagePeriodicNotificationsSettings
    {
        public int CalculatePushDelay(PushNotificationResponseActionEnum responseAction) => throw new NotImplementedException();
    }
}
