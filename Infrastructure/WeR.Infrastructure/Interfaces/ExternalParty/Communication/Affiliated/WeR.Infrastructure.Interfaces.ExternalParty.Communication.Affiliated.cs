// Types of WeR.Infrastructure.Interfaces.ExternalParty.Communication.Affiliated that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.ExternalParty.Communication.Affiliated
{
    public interface IAffiliatedConfigurationDataAccess
    {
    }

    public interface IAffiliatedConfigurationParametersGroups
    {
    }

    public interface IAffiliatedConfigurationRequestParameters
    {
    }

    public interface IAffiliatedConfigurationRequestTokenParameters
    {
    }

    /// <summary>
    /// These markers for the account, alarm and cache dispatchers declare none of the methods
    /// IAffiliatedHandler offers.
    /// </summary>
    public interface IAffiliatedRequestDispatcherAccount
    {
    }

    public interface IAffiliatedRequestDispatcherAlarm
    {
    }

    public interface IAffiliatedRequestDispatcherCache
    {
    }
}
