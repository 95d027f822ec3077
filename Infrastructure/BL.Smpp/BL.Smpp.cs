// Types of BL.Smpp that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Users;

namespace BL.Smpp
{
    public class OOHBlock : IOOHBlock
    {
    }

    public class OOHData : IOOHData
    {
    }

    public class PhoneNumberRegistrationAttemptData : IPhoneNumberRegistrationAttemptData
    {
    }

    public class PhoneNumberRegistrationWithCodeResult : IPhoneNumberRegistrationWithCodeResult
    {
    }
}
