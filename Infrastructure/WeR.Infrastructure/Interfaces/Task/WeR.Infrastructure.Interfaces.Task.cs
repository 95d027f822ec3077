// Types of WeR.Infrastructure.Interfaces.Task that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Task
{
    public interface IPushConfigurationTaskCaregiverListBulkGroup
    {
    }

    public interface IPushConfigurationTaskPanelListBulkGroup
    {
    }

    public interface IUpdatePanelTask
    {
    }
}
