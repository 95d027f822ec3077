// Types of WeR.Infrastructure.Interfaces.PanelCommandSending that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.PanelCommandSending
{
    public interface IPanelBatchFileDataCommand
    {
    }

    public interface IPanelCommandCalculatedArgumentHandler
    {
    }

    public interface IPanelCommandsConfigurationDataAccess
    {
    }

    public interface IPanelCommandsConfigurationSendingPriorityParameters
    {
    }
}
