// Types of BL.Settings.TempToken that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.TempToken;

namespace BL.Settings.TempToken
{
    public class AdlPhoneRegistrationTempTokenSessionData : IAdlPhoneRegistrationTempTokenSessionData
    {
    }

    public class NumericPinCodeTempToken : INumericPinCodeTempToken
    {
    }
}
