// Types of WeR.Infrastructure.Interfaces.Timer.PanelOffline that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Timer.PanelOffline
{
    public interface ITimerJobPanelOfflineParameters
    {
    }
}
