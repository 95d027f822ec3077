// Types of WeR.Infrastructure.Interfaces.Timer.PairedDeviceOfflineJob that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Timer.PairedDeviceOfflineJob
{
    public interface ITimerJobPairedDeviceOfflineParameters
    {
    }
}
