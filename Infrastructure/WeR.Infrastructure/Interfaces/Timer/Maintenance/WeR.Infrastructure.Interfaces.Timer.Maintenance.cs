// Types of WeR.Infrastructure.Interfaces.Timer.Maintenance that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Timer.Maintenance
{
    public interface IParametersMaintenanceTimerJob
    {
    }
}
