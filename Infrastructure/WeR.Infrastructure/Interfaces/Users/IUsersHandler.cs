using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.Users
{
    /// <summary>
    /// The users of accounts.
    /// </summary>
    public interface IUsersHandler
    {
        /// <summary>
        /// The users of the account (or of the panel, when no account is given) that have one of the roles (any role when none are given),
        /// narrowed to the caregiver types when any are given.
        /// </summary>
        IList<IBaseAdlUser> GetUsersForAccount(string accountIdentifier, int panelId = 0, IEnumerable<AdlUserRolesEnum> rolesToReturn = null, IEnumerable<CareGiverType> careGiverTypes = null);
    }
}
