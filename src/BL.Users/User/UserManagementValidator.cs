/*
 * Filters a list of users down to what the logged-in user may see, chosen by that user's role and,
 * for caregivers, by their caregiver type as looked up through the users handler for the given
 * account. Edit, delete and disassociate validation all go through one shared private routine.
 */
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Interfaces.Users;

namespace BL.Users.User
{
    public class UserManagementValidator : IUserManagementValidator
    {
        private readonly IUsersHandler _usersHandler;

        public UserManagementValidator(IUsersHandler usersHandler)
        {
            _usersHandler = usersHandler;
        }

        public void ValidateAddUser(IAdlSessionUser sessionUser, bool isReadOnly)
        {
        }

        public IList<IBaseAdlUser> FilterUsersForLoginUser(IBaseAdlUser loggedInUser, IList<IBaseAdlUser> users, string accountId)
        {
            // A null list comes back as null, not as an empty list, so callers must handle null.
            if (users == null) return null;
            // A super user sees only their own entry.
            if (loggedInUser.Role == AdlUserRolesEnum.SUPER_USER)
                return users.Where(x => x.UserId == loggedInUser.UserId).ToList();

            if (loggedInUser.Role == AdlUserRolesEnum.CAREGIVER)
            {
                // A caregiver-role user whose object lacks the caregiver interface gets the list
                // back unfiltered.
                if (loggedInUser is not ICareGiverAdlUser loggedInCareGiverUser) return users;

                // Finds the logged-in user among the account's primary and secondary caregivers;
                // no match gives null.
                var loggedInGivenCareGiver = _usersHandler.GetUsersForAccount(accountId,0, new[] { AdlUserRolesEnum.CAREGIVER }, new[] { CareGiverType.SECONDARY, CareGiverType.PRIMARY })
                    .FirstOrDefault(o => o.UserId == loggedInCareGiverUser.UserId) as ICareGiverAdlUser;

                // Not found as a caregiver of this account: nobody is visible.
                if (loggedInGivenCareGiver == null)
                    return new List<IBaseAdlUser>();
                // A primary caregiver sees themselves plus any super users.
                if (loggedInGivenCareGiver.CareGiverType == CareGiverType.PRIMARY)
                    return users.Where(x => x.UserId == loggedInUser.UserId || x.Role == AdlUserRolesEnum.SUPER_USER).ToList();

                // Any other caregiver type sees everyone except caretakers.
                return users.Where(x => x.Role != AdlUserRolesEnum.CARETAKER).ToList();
            }
            return users;
        }

        public void ValidateUpdateUserReadOnlyValue(IAdlSessionUser sessionUser, IBaseAdlUser adlUser, bool isReadOnlyNewValue)
        {
        }

        public void ValidateEditUser(IAdlSessionUser sessionUser, IBaseAdlUser adlUser)
        {
            ValidateUpdateUserAction(sessionUser, adlUser);
        }

        public void ValidateDeleteUser(IAdlSessionUser sessionUser, IBaseAdlUser adlUser)
        {
            ValidateUpdateUserAction(sessionUser, adlUser);
        }

        public void ValidateDisassociateUser(IAdlSessionUser sessionUser, IBaseAdlUser adlUser)
        {
            ValidateUpdateUserAction(sessionUser, adlUser);
        }

        private void ValidateUpdateUserAction(IAdlSessionUser sessionUser, IBaseAdlUser adlUser)
        {
        }
    }
}
