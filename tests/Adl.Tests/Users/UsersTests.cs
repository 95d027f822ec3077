/*
 * Container-backed tests of the users handler, and of the sessions built on it, against the test
 * database. Account registers account A100 with the package that needs no alarm centre or mail. It
 * adds a primary caregiver with a password and a secondary caregiver without one. It also seeds
 * the primary's password history and two external-party session tokens. The tests cover lookup,
 * update, deactivation and deletion, and the mailed reset token and its expiry. They also cover
 * password changes under the history and pattern rules, the user-management policy of the
 * settings, and session-token validation for each external-party provider.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Adl.Tests.Infrastructure;
using BL.Users.User;
using WeR.DataAccess;
using WeR.Infrastructure.Enums.ExternalParty;
using WeR.Infrastructure.Entites.User;
using WeR.Infrastructure.Enums.Resources;
using WeR.Infrastructure.Enums.User;
using WeR.Infrastructure.Exceptions;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Account;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty;
using WeR.Infrastructure.Interfaces.Security;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.JsonEntities;
using Xunit;

namespace Adl.Tests.Users
{
    [Collection("IocManager.Instance")]
    public class UsersTests
    {
        /// <summary>Account A100 (vendor 1) with its resident; caregivers bob (primary, password Old-pass1) and eve (secondary).</summary>
        private static (IUsersHandler Users, CareGiverAdlUser Bob, CareGiverAdlUser Eve) Account()
        {
            // NONE is the package with no monitoring station, so registration makes no outside
            // calls.
            AccountTests.Vendor();
            IocManager.Instance.Resolve<IAccountHandler>().RegisterAccount(AccountTests.Registration("NONE", "07700 900123", 1500));
            var users = IocManager.Instance.Resolve<IUsersHandler>();
            var bob = new CareGiverAdlUser { UserName = "bob", FirstName = "Bob", Email = "bob@care.example", VendorId = 1, LanguageId = 1, Password = Encrypt("Old-pass1") };
            var eve = new CareGiverAdlUser { UserName = "eve", FirstName = "Eve", Email = "eve@care.example", VendorId = 1, LanguageId = 1 };
            // The primary caregiver is added and linked to the account's only panel in one call,
            // with the sos alert preference.
            users.AddAndAssociateUser(SqlDataAccess.Scalar<int>("SELECT PanelId FROM Panels"), bob, CareGiverType.PRIMARY, new AlertPreferences { sos = true }, null);
            users.AddUser(eve);
            // The secondary caregiver is added first, then linked by account number and user name.
            users.AssociateUser(true, "A100", 0, "eve", 0, CareGiverType.SECONDARY, null, null);
            // The history row makes the current password count as a recent one. The two tokens,
            // phone and desk, let the tests see which sessions a password change keeps.
            TestDatabase.Execute($"INSERT INTO UserPasswordHistory VALUES ({bob.UserId}, '{Encrypt("Old-pass1")}', now())",
                $"INSERT INTO UserSessionTokens VALUES ('phone', {bob.UserId}, 'ExternalParty'), ('desk', {bob.UserId}, 'ExternalParty')");
            return (users, bob, eve);
        }

        /// <summary>
        /// The tests compare stored passwords with this result, so they rely on one password always
        /// encrypting to the same value, as the equality asserts show.
        /// </summary>
        private static string Encrypt(string password) => IocManager.Instance.Resolve<ISecurityTokenHandler>().EncryptPassword(password);

        /// <summary>
        /// ThrowsAny accepts BaseServerException and any type derived from it, and returns its
        /// response code.
        /// </summary>
        private static ResponseCode Refusal(System.Action action) => Assert.ThrowsAny<BaseServerException>(action).Response;

        [Fact]
        public void Users_of_an_account_are_found_updated_listed_by_role_deactivated_and_deleted()
        {
            var (users, bob, eve) = Account();

            // Looking up the user name in capitals still finds the primary caregiver, together
            // with his type and encrypted password.
            var found = Assert.IsAssignableFrom<ICareGiverAdlUser>(users.GetUser("BOB"));
            Assert.Equal((bob.UserId, CareGiverType.PRIMARY, Encrypt("Old-pass1")), (found.UserId, found.CareGiverType, found.Password));
            found.FirstName = "Robert";
            Assert.True(users.UpdateUser(found));
            Assert.Equal("Robert", users.GetUserByEmail("bob@care.example").FirstName);
            // Adding a user name that already exists returns false rather than throwing.
            Assert.False(users.AddUser(new CareGiverAdlUser { UserName = "eve" }));
            // Filtering by role and caregiver type leaves only the secondary caregiver.
            Assert.Equal(new[] { "eve" }, users.GetUsersForAccount("A100", 0, new[] { AdlUserRolesEnum.CareGiver }, new[] { CareGiverType.SECONDARY }).Select(o => o.UserName));
            var resident = Assert.IsAssignableFrom<IResidentAdlUser>(Assert.Single(users.GetUsersForAccount("A100", 0, new[] { AdlUserRolesEnum.Resident })));
            Assert.Equal(resident.UserId, users.GetUser(resident.UserId).UserId);
            Assert.Equal("A100", resident.AccountNumber);
            // The settings row of the primary caregiver carries the sos preference given when he
            // was linked.
            Assert.True(Assert.Single(users.GetUsersSettingsForAccount("A100", 0, null, new[] { CareGiverType.PRIMARY })).AlertPreferences.sos);

            users.DeactivateUser(eve.UserId);
            users.DeleteUser(bob.UserId);

            // After deactivation and deletion, only the resident is listed as an active user. The
            // deactivated and deleted users each appear in their own list.
            Assert.Equal(new[] { resident.UserName }, users.GetUsers(new UserFilter { VendorId = 1 }).Select(o => o.UserName));
            Assert.Equal(new[] { "eve" }, users.GetDeactivateUser(new UserFilter { VendorId = 1 }).Select(o => o.UserName));
            Assert.Equal(new[] { "bob" }, users.GetDeleteUsers(new DeleteUserFilter { VendorId = 1 }).Select(o => o.UserName));
            Assert.Null(users.GetUser("bob"));
            // A lookup by name no longer finds the deleted user, but the account still counts the
            // resident and the deactivated caregiver.
            Assert.Equal(2, users.GetUsersForAccount("A100", 0).Count);
        }

        [Fact]
        public void A_user_resets_a_forgotten_password_with_the_token_mailed_to_him_until_it_expires()
        {
            var (users, bob, _) = Account();
            using var mailBox = new MailBox();
            // Double braces in the interpolated string store single-brace placeholders. They are
            // filled with the first name, the reset link and the vendor's localized name.
            TestDatabase.Execute("INSERT INTO VendorNames VALUES (1, 1, 'CareCo UK')",
                $"INSERT INTO ResourcesLocalized (ResourceKey, Value, EntityType, LanguageId) VALUES ('MailBody', 'Dear {{0}}, reset at {{1}}. {{2}}', {(int)ResourceLocalizedEntityTypesEnum.ResetPasswordMail}, 1), " +
                $"('MailSubject', 'Your password', {(int)ResourceLocalizedEntityTypesEnum.ResetPasswordMail}, 1), ('MailSender', 'CareCo support', {(int)ResourceLocalizedEntityTypesEnum.ResetPasswordMail}, 1)");

            users.HandleResetPasswordRequest(users.GetUser("bob"));

            var mail = Assert.Single(mailBox.Received(1));
            // The token is read back from the link, which is built from the vendor's reset-link
            // template.
            var token = Regex.Match(mail.Body, "token=(\\w+)").Groups[1].Value;
            Assert.Equal(($"Dear Bob, reset at https://care.example/reset?token={token}. CareCo UK", "Your password", "CareCo support", "bob@care.example"),
                (mail.Body, mail.Subject, mail.From.DisplayName, mail.To.Single().Address));
            // A token is refused for a user it was not issued to, with the same expired code.
            Assert.Equal(ResponseCode.UserResetPasswordTokenExpired, Refusal(() => users.HandleResetPasswordRequest("eve", token, "New-pass2")));

            // A successful reset stores the new password and marks it active. It also removes
            // every session token, so the lookup finds no row and gives null.
            users.HandleResetPasswordRequest("bob", token, "New-pass2");

            var changed = (INonResidentAdlUser)users.GetUser("bob");
            Assert.Equal((Encrypt("New-pass2"), UserPasswordExpiredStateEnum.Active), (changed.Password, changed.PasswordExpiredState));
            Assert.Null(SqlDataAccess.Scalar<string>("SELECT Token FROM UserSessionTokens"));
            // The token works only once.
            Assert.Equal(ResponseCode.UserResetPasswordTokenExpired, Refusal(() => users.HandleResetPasswordRequest("bob", token, "Other-pass3")));

            // A token issued 25 hours ago is refused.
            TestDatabase.Execute($"INSERT INTO UserResetPasswordTokens VALUES ('old', {bob.UserId}, now() AT TIME ZONE 'utc' - interval '25 hours')");
            Assert.Equal(ResponseCode.UserResetPasswordTokenExpired, Refusal(() => users.HandleResetPasswordRequest("bob", "old", "Other-pass3")));
        }

        [Fact]
        public void A_new_password_needs_the_current_one_keeps_the_policy_and_repeats_no_recent_one()
        {
            var (users, _, _) = Account();
            var bob = (INonResidentAdlUser)users.GetUser("bob");

            // The current password is checked case-sensitively, so a wrong first letter fails.
            Assert.Equal(ResponseCode.WrongPassword, Refusal(() => users.ChangeUserPassword(bob, "old-pass1", "New-pass2", null)));
            // A short password fails the pattern before the history is checked.
            Assert.Equal(ResponseCode.PasswordPolicyFailed, Refusal(() => users.ChangeUserPassword(bob, "Old-pass1", "short1", null)));
            // The current password is in the seeded history, so it cannot be reused.
            Assert.Equal(ResponseCode.PasswordAlreadyExistInHistory, Refusal(() => users.ChangeUserPassword(bob, "Old-pass1", "Old-pass1", null)));

            // The listed session tokens are kept and the others deleted, so only phone remains.
            users.ChangeUserPassword(bob, "Old-pass1", "New-pass2", new[] { "phone" });

            Assert.Equal("phone", SqlDataAccess.Scalar<string>("SELECT string_agg(Token, ',') FROM UserSessionTokens"));
            // Another user can set the password without the current one, and its state records who
            // changed it.
            users.ChangeUserPasswordByAnotherUser(bob, "Next-pass3");
            var changed = (INonResidentAdlUser)users.GetUser("bob");
            Assert.Equal((Encrypt("Next-pass3"), UserPasswordExpiredStateEnum.ChangedByAnotherUser), (changed.Password, changed.PasswordExpiredState));
            // A vendor 1 pattern added now demands at least 12 characters and is read at change
            // time. The 11-character password below is therefore refused.
            TestDatabase.Execute("INSERT INTO SystemParameters VALUES ('PasswordPolicy', '1', 'Pattern', '^.{12,}$')");
            Assert.Equal(ResponseCode.PasswordPolicyFailed, Refusal(() => users.ChangeUserPasswordByAnotherUser(bob, "Final-pass4")));
        }

        [Fact]
        public void The_user_management_policy_of_the_settings_decides_who_may_update_users_and_their_read_only_flag()
        {
            var (users, bob, _) = Account();
            // The vendor's own row overrides the default one. Its RwRoleOrAdmin setting lets the
            // Rw and Admin roles update users, but not PanelUser.
            TestDatabase.Execute("INSERT INTO SystemParameters VALUES ('UserManagementPolicy', 'Default', 'UpdateRequiredPermissionType', 'Admin'), " +
                "('UserManagementPolicy', '1', 'UpdateRequiredPermissionType', 'RwRoleOrAdmin')", // the vendor's own
                $"UPDATE Users SET IsReadOnly = true WHERE UserId = {bob.UserId}");

            var policy = users.GetUserManagementPolicy(1);

            Assert.Equal((true, true, false), (policy.IsAllowedToUpdateUser(AdlUserRolesEnum.Rw), policy.IsAllowedToUpdateUser(AdlUserRolesEnum.Admin), policy.IsAllowedToUpdateUser(AdlUserRolesEnum.PanelUser)));
            // With the primary caregiver stored as read-only, an admin may set the flag to true
            // but not to false.
            Assert.True(policy.IsAllowedToUpdateReadOnlyValue(AdlUserRolesEnum.Admin, users.GetUser("bob"), true));
            Assert.False(policy.IsAllowedToUpdateReadOnlyValue(AdlUserRolesEnum.Admin, users.GetUser("bob"), false));
            var accountUsers = users.GetUsersForAccount("A100", 0);
            // bob, the account's primary caregiver, sees only himself
            Assert.Equal(new[] { "bob" }, IocManager.Instance.Resolve<IUserManagementValidator>().FilterUsersForLoginUser(users.GetUser("bob"), accountUsers, "A100").Select(o => o.UserName));
            // A session user may update his own user.
            Assert.True(IocManager.Instance.Resolve<IUserManagementStateCalculator>().IsAllowedToUpdateUser(new AdlSessionUser { UserId = bob.UserId }, bob));
        }

        [Fact]
        public void A_session_an_external_party_opened_holds_while_its_token_device_phone_or_registration_window_does()
        {
            var (users, bob, eve) = Account();
            // Each caregiver gets one registered Android application, and only the first is his.
            TestDatabase.Execute($"INSERT INTO MobileApplications (UserId, ApplicationType, DeviceIdentifier) VALUES ({bob.UserId}, 'Android', 'app-1'), ({eve.UserId}, 'Android', 'app-2')");
            // The phone paired to the device when the account was registered.
            var phone = SqlDataAccess.Scalar<string>("SELECT MobilePhoneNumber FROM DeviceMobilePairings");
            // Builds a session for the primary caregiver with the given token and an issue time
            // the given minutes ago. It resolves the token parameters by provider name and copies
            // the anonymous object's properties into them through a JSON round trip. It returns
            // null when validation passes and the refusal code when it throws.
            ResponseCode? Check(AuthenticationProviderTypesEnum provider, string token = "phone", int minutesAgo = 0, object with = null)
            {
                var session = (AdlSessionUser)IocManager.Instance.Resolve<IAdlSessionUser>();
                (session.UserId, session.UserToken, session.IssueTime) = (bob.UserId, token, System.DateTime.UtcNow.AddMinutes(-minutesAgo));
                session.ExternalPartySessionTokenParameters = IocManager.Instance.Resolve<IExternalPartySessionTokenParameters>(provider.ToString());
                Newtonsoft.Json.JsonConvert.PopulateObject(Newtonsoft.Json.JsonConvert.SerializeObject(with ?? new { }), session.ExternalPartySessionTokenParameters);
                try { session.ValidateToken(); return null; } catch (AuthorizationException e) { return e.Response; }
            }

            Assert.Null(Check(AuthenticationProviderTypesEnum.ExternalParty));
            // The desk token is stored for the ExternalParty provider, so another provider refuses
            // it.
            Assert.Equal(ResponseCode.InvalidToken, Check(AuthenticationProviderTypesEnum.ExternalPartyTorviDex, "desk"));
            users.DeleteFromUserSessionToken("phone");
            // Once its row is deleted, the phone token no longer validates.
            Assert.Equal(ResponseCode.InvalidToken, Check(AuthenticationProviderTypesEnum.ExternalParty));
            // The device check passes for the user's own application, even after the token row was
            // deleted, and fails for another user's.
            Assert.Null(Check(AuthenticationProviderTypesEnum.ExternalPartyWithDevice, with: new { ApplicationType = "Android", DeviceIdentifier = "app-1" }));
            Assert.Equal(ResponseCode.InvalidToken, Check(AuthenticationProviderTypesEnum.ExternalPartyWithDevice, with: new { ApplicationType = "Android", DeviceIdentifier = "app-2" }));
            // Phone registration passes only for the phone paired with the account.
            Assert.Null(Check(AuthenticationProviderTypesEnum.ExternalPartyPhoneRegistration, with: new { MobilePhoneNumber = phone }));
            Assert.Equal(ResponseCode.InvalidToken, Check(AuthenticationProviderTypesEnum.ExternalPartyPhoneRegistration, with: new { MobilePhoneNumber = "07700 900999" }));
            // The temporary registration session holds at one minute old and has expired at three.
            Assert.Null(Check(AuthenticationProviderTypesEnum.ExternalPartyPhoneRegistrationTemp, minutesAgo: 1));
            Assert.Equal(ResponseCode.RegistrationTimeWindowExpired, Check(AuthenticationProviderTypesEnum.ExternalPartyPhoneRegistrationTemp, minutesAgo: 3));
        }
    }
}
