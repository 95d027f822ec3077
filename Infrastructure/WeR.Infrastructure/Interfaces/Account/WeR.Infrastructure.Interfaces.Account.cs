// Types of WeR.Infrastructure.Interfaces.Account that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Account
{
    public interface IAccountStatusesAddOrUpdateValidatior
    {
    }

    public interface IDeleteAccountUpdater
    {
    }

    public interface IInstallationAccountWithStatus
    {
    }
}
