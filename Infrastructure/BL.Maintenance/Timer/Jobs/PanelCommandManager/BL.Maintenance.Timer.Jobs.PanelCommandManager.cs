// Types of BL.Maintenance.Timer.Jobs.PanelCommandManager that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Timer.StoreProcJob;

namespace BL.Maintenance.Timer.Jobs.PanelCommandManager
{
    public class PanelCommandManagerTimerJob : ITimerJob
    {
    }

    public class PanelCommandManagerTimerJobParameters : ITimerJobParameters
    {
    }
}
