// Types of WeR.Infrastructure.Interfaces.ExternalParty.Handlers that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.ExternalParty.Handlers
{
    public interface IExternalPartyChangePasswordHandler
    {
    }
}
