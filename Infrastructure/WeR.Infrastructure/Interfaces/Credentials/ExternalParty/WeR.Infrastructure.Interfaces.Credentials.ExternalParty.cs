// Types of WeR.Infrastructure.Interfaces.Credentials.ExternalParty that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Credentials.ExternalParty
{
    /// <summary>
    /// Declares no members, so an object resolved through it offers nothing until it is cast to its
    /// concrete type.
    /// </summary>
    public interface IExternalPartyAuthenticationCacheTorviDex
    {
    }

    public interface IExternalPartyCredentialsHandlerTorviDex
    {
    }

    public interface IExternalPartyCredentialsValidator
    {
    }

    public interface IExternalPartyRequestDispatcherTorviDex
    {
    }

    public interface IExternalPartySessionTokenParametersDefault
    {
    }

    public interface IExternalPartySessionTokenParametersTorviDex
    {
    }

    /// <summary>
    /// The WithDevice variant has its own configuration interface, and an empty class implements
    /// it.
    /// </summary>
    public interface IExternalPartyTorviDexConfigurationParameters
    {
    }
}
