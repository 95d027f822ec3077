// Types of WeR.Infrastructure.Interfaces.Credentials.ExternalParty.WithDevice that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty.WithDevice;

namespace WeR.Infrastructure.Interfaces.Credentials.ExternalParty.WithDevice
{
    /// <summary>
    /// Empty class: its interface declares no members, so resolving it gives an object with no
    /// behaviour.
    /// </summary>
    public class ExternalPartyCredentialsHandlerWithDevice : IExternalPartyCredentialsHandlerWithDevice
    {
    }

    public class ExternalPartyWithDeviceConfigurationParameters : IExternalPartyWithDeviceConfigurationParameters
    {
    }

    public interface IExternalPartyCredentialsHandlerWithDevice
    {
    }

    /// <summary>
    /// ExternalPartySessionTokenParametersWithDevice implements this alongside the session token
    /// parameters interface.
    /// </summary>
    public interface IExternalPartySessionTokenParametersWithDevice
    {
    }

    public interface IExternalPartyWithDeviceConfigurationParameters
    {
    }
}
