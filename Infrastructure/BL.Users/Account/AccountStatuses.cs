using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Interfaces.Account;

namespace BL.Users.Account
{
    /// <summary>
    /// A vendor's account statuses.
    /// </summary>
    public class AccountStatuses : List<AccountStatus>, IAccountStatuses
    {
        /// <summary>The status marked default; null when none is.</summary>
        public IAccountStatus GetDefault() => this.FirstOrDefault(o => o.IsDefault);
    }
}
