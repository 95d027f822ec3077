// Types of BL.Settings.Adl.Alerts that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Alerts;
using WeR.Infrastructure.Interfaces.Settings.Adl;

namespace BL.Settings.Adl.Alerts
{
    public class AdlAlertsHandler : IAdlAlertsHandler
    {
    }

    public class AlertAccountDetails : IAlertAccountDetails
    {
    }
}
