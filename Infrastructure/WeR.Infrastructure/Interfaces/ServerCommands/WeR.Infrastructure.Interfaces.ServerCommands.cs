// Types of WeR.Infrastructure.Interfaces.ServerCommands that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.ServerCommands
{
    public interface INonimmediateCommandsDataAccess
    {
    }
}
