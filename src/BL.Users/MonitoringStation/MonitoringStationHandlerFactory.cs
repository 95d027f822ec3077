/*
 * Chooses the monitoring station handler for a service package by resolving a named registration
 * from the IoC container. Get takes the name from the package settings, or the
 * NoMonitoringStationHandler name when the settings are null or the name is blank.
 * GetMonitoringStationHandler does the resolve. A configured name that fails is logged and
 * replaced by the default handler, while a failure on the default name raises BaseServerException.
 */
using BL.Users.Eula;
using PostSharp.Patterns.Diagnostics;
using System;
using WeR.Infrastructure.Exceptions;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.MonitoringStation;
using WeR.Infrastructure.ServicePackages;

namespace BL.Users.MonitoringStation
{
  public class MonitoringStationHandlerFactory : IMonitoringStationHandlerFactory
  {
    private readonly Logger _logger = new Logger(typeof(MonitoringStationHandlerFactory), WeRLogicalUnit.Users);

    public IMonitoringStationHandler Get(IServicePackageDefaultSettings servicePackageDefaultSettings)
    {
      var monitoringStationHandlerName = NoMonitoringStationHandler.MonitoringStationHandlerNameEmpty;
      string monitoringStationRegistration;
      bool throwOnFail;
      if (servicePackageDefaultSettings != null && !string.IsNullOrWhiteSpace(servicePackageDefaultSettings.MonitoringStation))
      {
        monitoringStationRegistration = servicePackageDefaultSettings.MonitoringStation;
        // Only the default name is fatal on failure; any other configured name fails softly and
        // falls back.
        throwOnFail = monitoringStationRegistration == monitoringStationHandlerName;
      }
      else
      {
        monitoringStationRegistration = monitoringStationHandlerName;
        throwOnFail = true;
      }

      // Example: a MonitoringStation of "NotificationsMonitoringStation" that fails to resolve
      // yields null, so the default name is then resolved with throwOnFail true.
      return GetMonitoringStationHandler(monitoringStationRegistration, throwOnFail) ?? GetMonitoringStationHandler(monitoringStationHandlerName, true);
    }

    private IMonitoringStationHandler GetMonitoringStationHandler(string monitoringStationRegistrationName, bool throwOnFail = false)
    {
      try
      {
        return IocManager.Instance.Resolve<IMonitoringStationHandler>(monitoringStationRegistrationName);
      }
      catch (Exception ex)
      {
        _logger.Error(ex, nameof(GetMonitoringStationHandler), new object[] { monitoringStationRegistrationName });
        if (throwOnFail)
          throw new BaseServerException($"Failed to resolve MonitoringStationHandler with registration: {monitoringStationRegistrationName}", ex);
      }

      // Reached only when resolving threw and throwOnFail was false, which signals the caller to
      // fall back.
      return null;
    }
  }
}
