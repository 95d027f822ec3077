using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.Users
{
    /// <summary>
    /// The users of accounts.
    /// </summary>
    public interface IUsersHandler
    {
        /// <summary>
        /// The users of the account (or of the panel, when no account is given) that have one of the roles,
        /// narrowed to the caregiver types when any are given.
        /// </summary>
        IList<IBaseAdlUser> GetUsersForAccount(string account, int panelId, IEnumerable<AdlUserRolesEnum> roles, IEnumerable<CareGiverType> careGiverTypes = null);
    }
}
