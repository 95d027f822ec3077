// Types of WeR.Infrastructure.Interfaces.Credentials.ExternalParty.PhoneRegistration that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty.PhoneRegistration;

namespace WeR.Infrastructure.Interfaces.Credentials.ExternalParty.PhoneRegistration
{
    /// <summary>
    /// An empty class that implements an empty interface, so resolving
    /// IExternalPartyCredentialsHandlerPhoneRegistration gives an object with no members.
    /// </summary>
    public class ExternalPartyCredentialsHandlerPhoneRegistration : IExternalPartyCredentialsHandlerPhoneRegistration
    {
    }

    /// <summary>
    /// The temporary variant is a separate empty type and does not derive from the non-temporary
    /// handler.
    /// </summary>
    public class ExternalPartyCredentialsHandlerPhoneRegistrationTemp : IExternalPartyCredentialsHandlerPhoneRegistrationTemp
    {
    }

    public class ExternalPartyPhoneRegistrationConfigurationParameters : IExternalPartyPhoneRegistrationConfigurationParameters
    {
    }

    public class ExternalPartyPhoneRegistrationTempConfigurationParameters : IExternalPartyPhoneRegistrationTempConfigurationParameters
    {
    }

    public interface IExternalPartyCredentialsHandlerPhoneRegistration
    {
    }

    public interface IExternalPartyCredentialsHandlerPhoneRegistrationTemp
    {
    }

    public interface IExternalPartyPhoneRegistrationConfigurationParameters
    {
    }

    public interface IExternalPartyPhoneRegistrationTempConfigurationParameters
    {
    }

    /// <summary>
    /// Empty; ExternalPartySessionTokenParametersPhoneRegistration implements it together with
    /// IExternalPartySessionTokenParameters, whose ValidateToken does the registered-phone check.
    /// </summary>
    public interface IExternalPartySessionTokenParametersPhoneRegistration
    {
    }

    /// <summary>
    /// Empty; the temporary parameters class implements it, and that class's ValidateToken enforces
    /// the registration time window.
    /// </summary>
    public interface IExternalPartySessionTokenParametersPhoneRegistrationTemp
    {
    }
}
