// Types of BL.Maintenance.Timer.Jobs.PairedDeviceOfflineJob that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Timer.StoreProcJob;

namespace BL.Maintenance.Timer.Jobs.PairedDeviceOfflineJob
{
    public class PairedDeviceOfflineTimerJob : ITimerJob
    {
    }

    public class TimerJobPairedDeviceOfflineParameters : ITimerJobParameters
    {
    }
}
