/*
 * Passes the removal of an expired push subscription ID to the panels data manager and logs entry,
 * any error and exit around the call. The data manager is not injected. It is resolved from the
 * IoC container on first use and then cached for later calls.
 */
using System;
using WeR.Infrastructure.Infrastructure.AOP;
using WeR.Infrastructure.Interfaces.PushNotifications;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.Panels;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Shared.Configurations;

namespace BL.Devices
{
    [Obsolete("This is the old WeR version of NotificationsHandler- should not be used")]
    public class PushNotificationsHandler : IPushNotificationsHandler
    {
        private readonly Logger _logger = new Logger(typeof(PushNotificationsHandler), WeRLogicalUnit.Devices);
        private IPanelsDataManager _panelsDataManager;

        /// <summary>
        /// Resolving lazily means the parameterless constructor needs no dependencies. The resolved
        /// instance is stored in the field and reused on every later access.
        /// </summary>
        private IPanelsDataManager PanelsDataManager
        {
            [MethodLogger]
            get => _panelsDataManager ?? (_panelsDataManager = IocManager.Instance.Resolve<IPanelsDataManager>());
        }

        public PushNotificationsHandler()
        {
        }

        [MethodLogger]
        public void RemoveUnavailablePushToken(string expiredDeviceSubscriptionId)
        {
            _logger.DebugMethodEntrance("RemoveUnavailablePushToken", expiredDeviceSubscriptionId);
            try
            {
                PanelsDataManager.RemoveUnavailablePushToken(expiredDeviceSubscriptionId);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "RemoveUnavailablePushToken", expiredDeviceSubscriptionId);
                // Rethrows after logging so callers still see the failure with its original stack
                // trace.
                throw;
            }
            finally
            {
                _logger.DebugMethodExit("RemoveUnavailablePushToken", expiredDeviceSubscriptionId);
            }
        }
    }
}
