using WeR.Infrastructure.Interfaces.Users;

namespace WeR.Infrastructure.Interfaces.PasswordPolicy
{
    /// <summary>
    /// Refuses a password that breaks the password policy.
    /// </summary>
    public interface IPasswordPolicyHandler
    {
        bool Validate(IBaseAdlUser user, string newPassword);
    }
}
