// Types of WeR.Infrastructure.Interfaces.PasswordPolicy that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.PasswordPolicy
{
    public interface IPasswordHistory
    {
    }

    public interface IPasswordHistoryGeneration
    {
    }

    public interface IPasswordHistoryGenerations
    {
    }

    public interface IPasswordHistoryPolicy
    {
    }

    public interface IPasswordPolicy
    {
    }

    public interface IPasswordPolicyExpirationDataForUser
    {
    }
}
