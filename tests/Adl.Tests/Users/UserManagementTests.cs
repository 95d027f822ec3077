/*
 * Unit tests of UserManagementValidator.FilterUsersForLoginUser, with no container or database.
 * The validator is given a fake users handler that answers GetUsersForAccount with chosen
 * caregivers. Users supplies the same four users for every call: a super user, a caretaker and two
 * caregivers. The tests check which of them each kind of logged-in user gets back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Adl.Tests.Infrastructure;
using BL.Users.User;
using WeR.Infrastructure.Enums.User;
using WeR.Infrastructure.Interfaces.Users;
using Xunit;

namespace Adl.Tests.Users
{
    public class UserManagementTests
    {
        /// <summary>
        /// A user whose role is set per instance.
        /// </summary>
        private class GivenUser : BaseAdlUser
        {
            public AdlUserRolesEnum GivenRole { get; set; }
            public override AdlUserRolesEnum Role => GivenRole;
        }

        /// <summary>
        /// A caregiver whose role is fixed, with its caregiver type set by each test.
        /// </summary>
        private class GivenCareGiver : CareGiverAdlUser
        {
            public override AdlUserRolesEnum Role => AdlUserRolesEnum.CAREGIVER;
        }

        private static IList<IBaseAdlUser> Users() => new List<IBaseAdlUser>
        {
            new GivenUser { UserId = 1, GivenRole = AdlUserRolesEnum.SUPER_USER },
            new GivenUser { UserId = 2, GivenRole = AdlUserRolesEnum.CARETAKER },
            new GivenCareGiver { UserId = 3 },
            new GivenCareGiver { UserId = 4 }
        };

        /// <summary>
        /// The fake's dictionary gives the result of GetUsersForAccount by method name. Here that
        /// result is the given caregivers as base users, so the validator sees them as the
        /// account's caregivers.
        /// </summary>
        private static UserManagementValidator ValidatorWhoseAccountCaregiversAre(params ICareGiverAdlUser[] careGivers) =>
            new UserManagementValidator(Fake<IUsersHandler>.Create(new Dictionary<string, Func<object>>
            {
                ["GetUsersForAccount"] = () => careGivers.Cast<IBaseAdlUser>().ToList()
            }));

        [Fact]
        public void The_validator_shows_a_super_user_only_himself_and_others_all_users()
        {
            var validator = ValidatorWhoseAccountCaregiversAre();
            var superUser = new GivenUser { UserId = 1, GivenRole = AdlUserRolesEnum.SUPER_USER };

            // A super user gets back only himself, with UserId 1.
            Assert.Equal(new[] { 1 }, validator.FilterUsersForLoginUser(superUser, Users(), "A1").Select(o => o.UserId));
            // An admin gets all four users.
            Assert.Equal(4, validator.FilterUsersForLoginUser(new GivenUser { GivenRole = AdlUserRolesEnum.Admin }, Users(), "A1").Count);
            // A null user list gives null, not an empty list.
            Assert.Null(validator.FilterUsersForLoginUser(superUser, null, "A1"));
        }

        [Fact]
        public void The_validator_shows_a_caregiver_users_by_the_care_he_gives_to_the_account()
        {
            var primary = new GivenCareGiver { UserId = 3, CareGiverType = CareGiverType.PRIMARY };
            var secondary = new GivenCareGiver { UserId = 4, CareGiverType = CareGiverType.SECONDARY };
            var validator = ValidatorWhoseAccountCaregiversAre(primary, secondary);

            // The primary caregiver gets the super user and himself.
            Assert.Equal(new[] { 1, 3 }, validator.FilterUsersForLoginUser(primary, Users(), "A1").Select(o => o.UserId));
            // The secondary caregiver also gets the other caregiver, 1, 3 and 4.
            Assert.Equal(new[] { 1, 3, 4 }, validator.FilterUsersForLoginUser(secondary, Users(), "A1").Select(o => o.UserId));
            // A caregiver who is not one of the account's caregivers gets nothing.
            Assert.Empty(validator.FilterUsersForLoginUser(new GivenCareGiver { UserId = 9 }, Users(), "A1"));
        }
    }
}
