// Types of WeR.Infrastructure.Interfaces.Credentials.ExternalParty.IxbeNex that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty.IxbeNex;

namespace WeR.Infrastructure.Interfaces.Credentials.ExternalParty.IxbeNex
{
    /// <summary>
    /// An empty class that implements an empty interface, so an instance resolved through
    /// IExternalPartyCredentialsHandlerIxbeNex has no members to call.
    /// </summary>
    public class ExternalPartyCredentialsHandlerIxbeNex : IExternalPartyCredentialsHandlerIxbeNex
    {
    }

    public class ExternalPartyIxbeNexConfigurationParameters : IExternalPartyIxbeNexConfigurationParameters
    {
    }

    public class ExternalPartyRequestDispatcherIxbeNex : IExternalPartyRequestDispatcherIxbeNex
    {
    }

    public interface IExternalPartyCredentialsHandlerIxbeNex
    {
    }

    public interface IExternalPartyIxbeNexConfigurationParameters
    {
    }

    public interface IExternalPartyRequestDispatcherIxbeNex
    {
    }

    /// <summary>
    /// Empty; ExternalPartySessionTokenParametersIxbeNex implements it together with
    /// IExternalPartySessionTokenParameters, whose ValidateToken does the session-token check.
    /// </summary>
    public interface IExternalPartySessionTokenParametersIxbeNex
    {
    }
}
