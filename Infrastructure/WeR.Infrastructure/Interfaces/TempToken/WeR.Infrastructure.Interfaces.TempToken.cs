// Types of WeR.Infrastructure.Interfaces.TempToken that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.TempToken
{
    public interface IAdlPhoneRegistrationTempTokenSessionData
    {
    }

    public interface INumericPinCodeTempToken
    {
    }

    public interface ISessionTokenValidator
    {
    }
}
