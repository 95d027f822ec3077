using WeR.Infrastructure.Interfaces.Users;

namespace WeR.Infrastructure.Interfaces.PasswordPolicy
{
    /// <summary>
    /// Refuses a password the user had before.
    /// </summary>
    public interface IPasswordHistoryHandler
    {
        bool Validate(IBaseAdlUser user, string newPassword);
    }
}
