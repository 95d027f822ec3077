// Types of BL.Credentials.PasswordPolicy that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.PasswordPolicy;

namespace BL.Credentials.PasswordPolicy
{
    public class PasswordHistory : IPasswordHistory
    {
    }

    public class PasswordHistoryPolicy : IPasswordHistoryPolicy
    {
    }

    public class PasswordPolicy : IPasswordPolicy
    {
    }

    public class PasswordPolicyExpirationDataForUser : IPasswordPolicyExpirationDataForUser
    {
    }
}
