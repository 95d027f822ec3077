// Types of WeR.Infrastructure.Interfaces.Settings.Adl that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Settings.Adl
{
    /// <summary>
    /// Declares no members, as do the seven interfaces after it, so a value of any of these types
    /// exposes only object's members and must be cast to its class to be used.
    /// </summary>
    public interface IAdlAccountHandler
    {
    }

    public interface IAdlAlertsHandler
    {
    }

    public interface IAdlAssociateUserToAccountValidator
    {
    }

    public interface IAdlSettingsHandler
    {
    }

    public interface IPanelsPoSADataManagerAdl
    {
    }

    public interface IPhoneRegistrationSettings
    {
    }

    public interface ISettingsDataManager
    {
    }

    public interface ITwilioSettings
    {
    }
}
