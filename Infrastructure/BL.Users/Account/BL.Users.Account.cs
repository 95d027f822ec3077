// Types of BL.Users.Account that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Account;
using WeR.Infrastructure.Interfaces.Api;

namespace BL.Users.Account
{
    /// <summary>
    /// Declares no members.
    /// </summary>
    public class Account : IAccount
    {
    }

    /// <summary>
    /// Each status carries its own IsDefault flag; nothing in this class ensures that only one
    /// status in a set is marked as default.
    /// </summary>
    public class AccountStatus : IAccountStatus
    {
        public string DisplayName { get; set; }
        public bool IsDefault { get; set; }
    }

    public class InstallationAccount : IInstallationAccount
    {
    }

    public class InstallationAccountWithStatus : IInstallationAccountWithStatus
    {
    }
}
