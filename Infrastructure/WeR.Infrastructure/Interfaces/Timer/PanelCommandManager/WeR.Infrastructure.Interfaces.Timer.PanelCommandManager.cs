// Types of WeR.Infrastructure.Interfaces.Timer.PanelCommandManager that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Timer.PanelCommandManager
{
    public interface IPanelCommandManagerTimerJobParameters
    {
    }
}
