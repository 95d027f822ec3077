// Types of BL.Credentials.ExternalParty that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty;
using WeR.Infrastructure.Interfaces.ExternalParty.Communication.Affiliated;
using WeR.Infrastructure.Interfaces.ExternalParty.Handlers;

namespace BL.Credentials.ExternalParty
{
    /// <summary>
    /// Like every class in this namespace, it declares no members of its own.
    /// </summary>
    public class ExternalPartyAffiliatedRequestDispatcherAccount : IAffiliatedRequestDispatcherAccount
    {
    }

    public class ExternalPartyAffiliatedRequestDispatcherAlarm : IAffiliatedRequestDispatcherAlarm
    {
    }

    /// <summary>
    /// No state or methods; it only gives the TorviDex authentication cache interface a concrete
    /// type.
    /// </summary>
    public class ExternalPartyAuthenticationCacheTorviDex : IExternalPartyAuthenticationCacheTorviDex
    {
    }

    /// <summary>
    /// One empty class implements two interfaces, so a registration under either interface can
    /// resolve to this same type.
    /// </summary>
    public class ExternalPartyCredentialsHandlerTorviDex : IExternalPartyChangePasswordHandler, IExternalPartyCredentialsHandlerTorviDex
    {
    }

    public class ExternalPartyCredentialsValidator : IExternalPartyCredentialsValidator
    {
    }

    public class ExternalPartyRequestDispatcherTorviDex : IExternalPartyRequestDispatcherTorviDex
    {
    }

    public class ExternalPartyTorviDexConfigurationParameters : IExternalPartyTorviDexConfigurationParameters
    {
    }
}
