/*
 * Registers a new account with its children, or pairs a new phone to an account.
 */
using WeR.Infrastructure.Entites.Account;

namespace WeR.Infrastructure.Interfaces.Account
{
    public interface IAccountHandler
    {
        ActionForAccountResult RegisterAccount(IAddAccountAndChildren accountData);
        ActionForAccountResult PairNewPhoneToAccount(IAddAccountAndChildren accountData);
    }
}
