// Types of WeR.DataAccess.ADL that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Settings.Adl;

namespace WeR.DataAccess.ADL
{
    public class AlertFilterConfigDataAccess : IAlertFilterConfigDataAccess
    {
    }

    public class PanelsPoSADataManagerAdl : IPanelsPoSADataManagerAdl
    {
    }

    public class ResidentHourlyStepRecordDataAccess : IResidentHourlyStepRecordDataAccess
    {
    }
}
