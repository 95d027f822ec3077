using System;
using WeR.Infrastructure.Interfaces.Account;

namespace BL.Users.Account
{
    public class AccountStatuses : IAccountStatuses
    {
        public IAccountStatus GetDefault() => throw new NotImplementedException();
    }
}
