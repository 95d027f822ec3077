// Types of BL.Maintenance.ADLTask that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Task;

namespace BL.Maintenance.ADLTask
{
    public class PushConfigurationTaskCaregiverListBulkGroup : IPushConfigurationTaskCaregiverListBulkGroup
    {
    }

    public class PushConfigurationTaskPanelListBulkGroup : IPushConfigurationTaskPanelListBulkGroup
    {
    }

    public class UpdatePanelTask : IUpdatePanelTask
    {
    }
}
