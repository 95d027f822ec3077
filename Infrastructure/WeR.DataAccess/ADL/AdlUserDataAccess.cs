/*
 * Stores and reads ADL users, their panel links, session and reset-password tokens, password
 * history and policy acceptances, mostly with one PostgreSQL statement per method. Single users
 * come from GetUserWhere, which joins the user's lowest-numbered panel and passes the row to
 * ReadUser. DevicesDataManagerAdl reuses ReadUser and UserColumns in its own joins. List and link
 * methods share the PanelOrAccount, Roles and RolesAndCareGiverTypes fragments, so panel id 0
 * selects by account number and a null role or care-giver list means no filter. Most reads leave
 * archived users out, and AddAndAssociateUser needs AddUser to set the new id before it links the
 * user.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using BL.Users.PoliciesAcceptance;
using LORRITOR.Zeus.Core.Model.Enums;
using Newtonsoft.Json;
using WeR.Infrastructure.Exceptions;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.JsonEntities;
using WeR.Infrastructure.Entites.User;
using WeR.Infrastructure.Enums.ExternalParty;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.PoliciesAcceptance;
using WeR.Infrastructure.Interfaces.Users;

namespace WeR.DataAccess.ADL
{
    public class AdlUserDataAccess : IADLUserDataAccess
    {
        /// <summary>
        /// Ids and keys come back in id order; each key is the kind of value
        /// GetUserLangugeInfoByPanelId passes to CultureInfo.
        /// </summary>
        public List<LanguageDto> GetLanguages()
        {
            return SqlDataAccess.Query("SELECT LanguageId, LanguageKey FROM Languages ORDER BY LanguageId",
                r => new LanguageDto { LanguageId = r.Value<int>("LanguageId"), LanguageKey = r.Value<string>("LanguageKey") });
        }

        /// <summary>The culture of the panel's resident's language; null when the panel has no resident.</summary>
        public CultureInfo GetUserLangugeInfoByPanelId(int panelId)
        {
            // Goes from the panel link to the user to the language, keeping only users whose role
            // is stored exactly as 'Resident', the name AddUser writes for that role.
            var languageKey = SqlDataAccess.Scalar<string>(
                "SELECT l.LanguageKey FROM PanelUsers pu JOIN Users u ON u.UserId = pu.UserId JOIN Languages l ON l.LanguageId = u.LanguageId " +
                "WHERE pu.PanelId = @PanelId AND u.Role = 'Resident'", ("PanelId", panelId));
            // A key that is not a culture name .NET knows makes the CultureInfo constructor throw
            // CultureNotFoundException, so the Languages keys must be culture names such as en-US.
            return languageKey == null ? null : new CultureInfo(languageKey);
        }

        /// <summary>
        /// Returns the iSnstvt column of the CpUsrTbl row whose iCpId is the panel id, the same key
        /// GetMinDurationForActivityDevType uses on that table.
        /// </summary>
        public int GetPanelUserSensitivity(int panelId) =>
            SqlDataAccess.Scalar<int>("SELECT iSnstvt FROM CpUsrTbl WHERE iCpId = @PanelId", ("PanelId", panelId));
        /// <summary>The alert preferences of the resident of the account's panel; null when it has no resident.</summary>
        public AlertPreferencesSettings GetResidentAlertSettings(string accountId) => SqlDataAccess.QueryFirst(
            "SELECT pu.AlertPreferences FROM PanelUsers pu JOIN Users u ON u.UserId = pu.UserId JOIN Panels p ON p.PanelId = pu.PanelId " +
            "WHERE p.AccountNumber = @Account AND u.Role = 'Resident'",
            r => JsonConvert.DeserializeObject<AlertPreferencesSettings>(r.Value<string>("AlertPreferences") ?? "{}"), ("Account", accountId));
        public IBaseAdlUser GetUser(string userName) => GetUserWhere("lower(u.UserName) = lower(@Value)", userName);
        public IBaseAdlUser GetUser(int userId) => GetUserWhere("u.UserId = @Value", userId);
        public IBaseAdlUser GetUserByEmail(string eMail) => GetUserWhere("lower(u.Email) = lower(@Value)", eMail);
        /// <summary>
        /// General id, service-provider account and mobile phone must match exactly, so a phone
        /// number stored in another format than the one given finds nobody.
        /// </summary>
        public IBaseAdlUser GetUserByGeneralId(string generalId) => GetUserWhere("u.GeneralId = @Value", generalId);
        public IBaseAdlUser GetUserByServiceProviderAccount(string serviceProviderAccount) => GetUserWhere("u.ServiceProviderAccount = @Value", serviceProviderAccount);
        public IBaseAdlUser GetUserByMobilePhone(string mobilePhone) => GetUserWhere("u.MobilePhone = @Value", mobilePhone);
        /// <summary>The vendor's users whose e-mail starts with the prefix, of the roles and (on any of their panels) care-giver types asked (null: any).</summary>
        public IList<IUserResponse> GetUsersForAccountByEmail(string emailPrefix, int vendorId, IEnumerable<AdlUserRolesEnum> userTypes, IEnumerable<CareGiverType> careGiverTypes)
        {
            // Unlike GetUsersForAccount, the care-giver filter here is an EXISTS over any of the
            // user's panel links, and a null Types needs no panel at all. A null prefix becomes an
            // empty string, so the pattern is '%' and every user with a non-null e-mail matches.
            // LIKE is case-sensitive in PostgreSQL and reads % or _ in the prefix as wildcards, so
            // the prefix ann skips an address that starts with Ann.
            return SqlDataAccess.Query(
                "SELECT u.UserId, u.UserName, u.FirstName, u.Email, u.Role FROM Users u WHERE u.VendorId = @VendorId AND NOT u.Archived AND u.Email LIKE @Prefix || '%' " +
                $"AND {Roles} " +
                "AND (@Types::text ARRAY IS NULL OR EXISTS (SELECT 1 FROM PanelUsers pu WHERE pu.UserId = u.UserId AND pu.CareGiverType = ANY(@Types::text ARRAY))) ORDER BY u.Email",
                r => ReadResponse(r, IocManager.Instance.Resolve<IUserResponse>()),
                ("VendorId", vendorId), ("Prefix", emailPrefix ?? string.Empty),
                ("Roles", userTypes?.Select(o => o.ToString()).ToArray()), ("Types", careGiverTypes?.Select(o => o.ToString()).ToArray()));
        }
        /// <summary>The filter's vendor's active users.</summary>
        public IGetUserResponseList GetUsers(IUserFilter userFilter) => GetUserResponses("NOT u.Deactivated AND NOT u.Archived", userFilter.VendorId);
        /// <summary>The filter's vendor's deactivated users.</summary>
        public IGetUserResponseList GetDeactivateUser(IUserFilter userFilter) => GetUserResponses("u.Deactivated AND NOT u.Archived", userFilter.VendorId);
        /// <summary>The filter's vendor's archived (deleted) users.</summary>
        public IGetUserResponseList GetDeleteUsers(IDeleteUserFilter userFilter) => GetUserResponses("u.Archived", userFilter.VendorId);
        /// <summary>The users of the panel (or, panel id 0, of the account's panel) of the roles and care-giver types asked (null: any).</summary>
        public IList<IBaseAdlUser> GetUsersForAccount(string accountIdentifier, int panelId, IEnumerable<AdlUserRolesEnum> userTypes, IEnumerable<CareGiverType> careGiverTypes)
        {
            // Each panel link gives one row. A panel id reads only that panel's links, but with
            // panel id 0 and an account of several panels, a user linked to two of them comes back
            // twice. The left joins keep panels that have no Accounts or ServicePackages row and
            // give them a null PackageCode. ReadUser takes the account, package and care-giver
            // type from this link.
            return SqlDataAccess.Query(
                $"SELECT {UserColumns}, p.AccountNumber, p.ServicePackage, pu.CareGiverType, sp.PackageCode FROM PanelUsers pu JOIN Users u ON u.UserId = pu.UserId " +
                "JOIN Panels p ON p.PanelId = pu.PanelId LEFT JOIN Accounts a ON a.AccountNumber = p.AccountNumber LEFT JOIN ServicePackages sp ON sp.ServicePackageId = a.ServicePackageId " +
                $"WHERE {PanelOrAccount} AND NOT u.Archived AND {RolesAndCareGiverTypes} ORDER BY u.UserId",
                ReadUser, ("PanelId", panelId), ("Account", accountIdentifier ?? string.Empty),
                ("Roles", userTypes?.Select(o => o.ToString()).ToArray()), ("Types", careGiverTypes?.Select(o => o.ToString()).ToArray()));
        }
        /// <summary>The alert preferences of the panel's users (as GetUsersForAccount picks them).</summary>
        public IList<UserSettings> GetUsersSettingsForAccount(string accountIdentifier, int panelId, IEnumerable<AdlUserRolesEnum> userTypes, IEnumerable<CareGiverType> careGiverTypes)
        {
            // Uses the same filters and user-id order as GetUsersForAccount, so the two lists pair
            // up row for row. A null AlertPreferences column is read as {} and gives a default
            // AlertPreferences object.
            return SqlDataAccess.Query(
                "SELECT pu.UserId, pu.AlertPreferences FROM PanelUsers pu JOIN Users u ON u.UserId = pu.UserId JOIN Panels p ON p.PanelId = pu.PanelId " +
                $"WHERE {PanelOrAccount} AND NOT u.Archived AND {RolesAndCareGiverTypes} ORDER BY pu.UserId",
                r => new UserSettings
                {
                    UserId = r.Value<int>("UserId"),
                    AlertPreferences = JsonConvert.DeserializeObject<AlertPreferences>(r.Value<string>("AlertPreferences") ?? "{}")
                },
                ("PanelId", panelId), ("Account", accountIdentifier ?? string.Empty),
                ("Roles", userTypes?.Select(o => o.ToString()).ToArray()), ("Types", careGiverTypes?.Select(o => o.ToString()).ToArray()));
        }
        /// <summary>Adds the user (its id set from the new row); false when the user name is taken.</summary>
        public bool AddUser(IBaseAdlUser adlUser)
        {
            // Only non-residents have a password, an expiry state and a home phone. For a
            // resident, nonResident is null and all three are written as null.
            var nonResident = adlUser as INonResidentAdlUser;
            // ON CONFLICT (UserName) DO NOTHING returns no row when the name exists, and the null
            // check below turns that into false. The role is stored as its enum name, the form
            // that ReadUser and the Resident filters read.
            var userId = SqlDataAccess.Scalar<int?>(
                "INSERT INTO Users (UserName, FirstName, Email, Role, LanguageId, VendorId, IsReadOnly, Password, PasswordExpiredState, HomePhone) " +
                "VALUES (@UserName, @FirstName, @Email, @Role, @LanguageId, @VendorId, @IsReadOnly, @Password, @PasswordExpiredState, @HomePhone) " +
                "ON CONFLICT (UserName) DO NOTHING RETURNING UserId",
                ("UserName", adlUser.UserName), ("FirstName", adlUser.FirstName), ("Email", adlUser.Email), ("Role", adlUser.Role.ToString()),
                ("LanguageId", adlUser.LanguageId), ("VendorId", adlUser.VendorId), ("IsReadOnly", adlUser.IsReadOnly), ("Password", nonResident?.Password),
                ("PasswordExpiredState", nonResident?.PasswordExpiredState.ToString()), ("HomePhone", nonResident?.HomePhone));
            if (userId == null)
                return false;
            // The caller's object takes the new id, and AddAndAssociateUser links the user by this
            // id right after.
            adlUser.UserId = userId.Value;
            return true;
        }
        /// <summary>Updates the user's details (not its password or role); false when there is no such user.</summary>
        public bool UpdateUser(IBaseAdlUser adlUser)
        {
            // Role, vendor, password and password state stay as they are. COALESCE keeps the
            // stored home phone when none is given, which is always the case for residents.
            // Archived users count as missing, and the result is whether any row changed.
            return SqlDataAccess.Execute(
                "UPDATE Users SET UserName = @UserName, FirstName = @FirstName, Email = @Email, LanguageId = @LanguageId, IsReadOnly = @IsReadOnly, " +
                "HomePhone = COALESCE(@HomePhone, HomePhone) WHERE UserId = @UserId AND NOT Archived",
                ("UserName", adlUser.UserName), ("FirstName", adlUser.FirstName), ("Email", adlUser.Email), ("LanguageId", adlUser.LanguageId),
                ("IsReadOnly", adlUser.IsReadOnly), ("HomePhone", (adlUser as INonResidentAdlUser)?.HomePhone), ("UserId", adlUser.UserId)) > 0;
        }
        /// <summary>
        /// Only the flag is set. Panel links stay, and GetUserWhere still finds the user because it
        /// filters on Archived alone; only the user lists separate active users from deactivated
        /// ones.
        /// </summary>
        public void DeactivateUser(int userId) => SqlDataAccess.Execute("UPDATE Users SET Deactivated = true WHERE UserId = @UserId", ("UserId", userId));
        /// <summary>Archives (deletes) the user: it leaves its panels and is listed only among the deleted users.</summary>
        public void MoveUserToArchive(int userId)
        {
            // PostgreSQL runs a data-modifying WITH part even when the main statement doesn't read
            // it, so the panel links are deleted in the same statement that sets Archived. Every
            // read with NOT u.Archived then skips the user.
            SqlDataAccess.Execute("WITH gone AS (DELETE FROM PanelUsers WHERE UserId = @UserId) UPDATE Users SET Archived = true WHERE UserId = @UserId", ("UserId", userId));
        }
        /// <summary>Links the user (by id, or by name when the id is 0) to the panel (or, panel id 0, the account's panel) with its care-giver type and
        /// alert preferences; an existing link gets them anew unless isAdd. The communication methods have no members to keep.</summary>
        public void AssociateUser(bool isAdd, string accountIdentifier, int panelId, string userName, int userId, CareGiverType careGiverType, IAlertPreferences alertPreferences, ICommunicationMethods communicationMethods)
        {
            // Panels and users are cross-joined and filtered to the chosen panel and user, so a
            // missing panel or user inserts nothing and raises no error. A user id of 0 picks the
            // user by exact name, unlike GetUser, which ignores case. With panel id 0 and an
            // account of several panels, the user is linked to each panel. Null preferences are
            // stored as null, and GetUsersSettingsForAccount reads them back as {}.
            SqlDataAccess.Execute(
                "INSERT INTO PanelUsers (PanelId, UserId, CareGiverType, AlertPreferences) " +
                "SELECT p.PanelId, u.UserId, @CareGiverType, @AlertPreferences FROM Panels p, Users u " +
                $"WHERE {PanelOrAccount} AND (u.UserId = @UserId OR (@UserId = 0 AND u.UserName = @UserName)) " +
                "ON CONFLICT (PanelId, UserId) DO " + (isAdd ? "NOTHING" : "UPDATE SET CareGiverType = EXCLUDED.CareGiverType, AlertPreferences = EXCLUDED.AlertPreferences"),
                ("CareGiverType", careGiverType.ToString()), ("AlertPreferences", alertPreferences == null ? null : JsonConvert.SerializeObject(alertPreferences)),
                ("PanelId", panelId), ("Account", accountIdentifier ?? string.Empty), ("UserId", userId), ("UserName", userName ?? string.Empty));
        }
        /// <summary>
        /// The account is passed as null and becomes an empty string in AssociateUser, so panelId
        /// must name the panel; with 0, only panels whose account number is empty would match.
        /// </summary>
        public void AddAndAssociateUser(int panelId, IBaseAdlUser adlUser, CareGiverType careGiverType, IAlertPreferences alertPreferences, ICommunicationMethods communicationMethods)
        {
            // A taken name throws BaseServerException with ResponseCode.GenericError before any
            // link is written.
            if (!AddUser(adlUser))
                throw new BaseServerException($"User name {adlUser.UserName} is taken") { Response = ResponseCode.GenericError };
            AssociateUser(true, null, panelId, adlUser.UserName, adlUser.UserId, careGiverType, alertPreferences, communicationMethods);
        }
        public void DisassociateUser(string accountIdentifier, int panelId, string userName, int userId)
        {
            // Follows AssociateUser's panel and user rules. DELETE … USING joins the link to its
            // panel and user, and a pair that isn't linked deletes nothing.
            SqlDataAccess.Execute(
                "DELETE FROM PanelUsers pu USING Panels p, Users u WHERE p.PanelId = pu.PanelId AND u.UserId = pu.UserId " +
                $"AND {PanelOrAccount} AND (u.UserId = @UserId OR (@UserId = 0 AND u.UserName = @UserName))",
                ("PanelId", panelId), ("Account", accountIdentifier ?? string.Empty), ("UserId", userId), ("UserName", userName ?? string.Empty));
        }
        /// <summary>Ends the user's sessions but those whose tokens are kept.</summary>
        public void RemoveTokensForUser(int userId, IEnumerable<string> tokensToKeep)
        {
            // ANY over an empty array is false, so a null or empty keep list ends every session of
            // the user. For example, sessions A, B and C with the keep list [B] lose A and C.
            SqlDataAccess.Execute("DELETE FROM UserSessionTokens WHERE UserId = @UserId AND NOT (Token = ANY(@Keep))",
                ("UserId", userId), ("Keep", (tokensToKeep ?? Enumerable.Empty<string>()).ToArray()));
        }
        /// <summary>Ends the session of the token; the provider that had authenticated it (the default when there was none).</summary>
        public AuthenticationProviderTypesEnum DeleteFromUserSessionToken(string token)
        {
            // RETURNING gives back the deleted row's provider, stored as the enum's name, the form
            // IsUserSessionToken compares against.
            return SqlDataAccess.Scalar<AuthenticationProviderTypesEnum>("DELETE FROM UserSessionTokens WHERE Token = @Token RETURNING AuthenticationProvider", ("Token", token));
        }
        /// <summary>Whether the token is still one of the user's sessions, authenticated by the provider.</summary>
        public bool IsUserSessionToken(int userId, string token, AuthenticationProviderTypesEnum authenticationProvider)
        {
            // Token, user and provider must all match. A null token is sent as an empty string, so
            // it finds only a stored empty token.
            return SqlDataAccess.Scalar<bool>("SELECT EXISTS (SELECT 1 FROM UserSessionTokens WHERE Token = @Token AND UserId = @UserId AND AuthenticationProvider = @Provider)",
                ("Token", token ?? string.Empty), ("UserId", userId), ("Provider", authenticationProvider.ToString()));
        }
        /// <summary>Keeps the token as the user's only reset-password token.</summary>
        public void SetUserResetPasswordToken(IBaseAdlUser user, IUserResetPasswordToken userResetPasswordToken)
        {
            // The old tokens are deleted in the same statement, so issuing a token voids any
            // earlier one and only the newest reset link works.
            SqlDataAccess.Execute("WITH old AS (DELETE FROM UserResetPasswordTokens WHERE UserId = @UserId) INSERT INTO UserResetPasswordTokens (Token, UserId, IssueTime) VALUES (@Token, @UserId, @IssueTime)",
                ("UserId", user.UserId), ("Token", userResetPasswordToken.Token), ("IssueTime", userResetPasswordToken.IssueTime));
        }
        /// <summary>The token with its user, when the token is the named user's; else null.</summary>
        public IUserResetPasswordTokenWithUser GetUserByResetPasswordToken(string resetPasswordToken, string userName)
        {
            // The token must belong to the named user, with the name compared regardless of case,
            // so a token can't be used with another user's name. When no row matches, the tuple
            // keeps its default, whose Token is null.
            var token = SqlDataAccess.QueryFirst(
                "SELECT t.Token, t.IssueTime, u.UserId FROM UserResetPasswordTokens t JOIN Users u ON u.UserId = t.UserId WHERE t.Token = @Token AND lower(u.UserName) = lower(@UserName)",
                r => (Token: r.Value<string>("Token"), IssueTime: r.Value<DateTime>("IssueTime"), UserId: r.Value<int>("UserId")),
                ("Token", resetPasswordToken), ("UserName", userName));
            if (token.Token == null)
                return null;
            var result = IocManager.Instance.Resolve<IUserResetPasswordTokenWithUser>();
            result.Token = token.Token;
            result.IssueTime = token.IssueTime;
            // GetUser reads the user again and skips archived users, so an archived user's token
            // comes back with a null User.
            result.User = GetUser(token.UserId);
            return result;
        }
        /// <summary>Sets the user's password and its state, adds it to the user's password history and uses up the reset token given.</summary>
        public void ChangeUserPassword(IBaseAdlUser user, string encryptedNewPassword, IUserResetPasswordToken resetPasswordToken, UserPasswordExpiredStateEnum passwordExpiredState)
        {
            // One statement deletes the reset token by its value, adds the new password to the
            // history and sets it on the user. A null token is sent as an empty string, so a
            // change made without a reset deletes no token. The state is stored as its enum name.
            SqlDataAccess.Execute(
                "WITH used AS (DELETE FROM UserResetPasswordTokens WHERE Token = @Token), " +
                "history AS (INSERT INTO UserPasswordHistory (UserId, Password, ChangedUtc) VALUES (@UserId, @Password, now() AT TIME ZONE 'utc')) " +
                "UPDATE Users SET Password = @Password, PasswordExpiredState = @State WHERE UserId = @UserId",
                ("Token", resetPasswordToken?.Token ?? string.Empty), ("UserId", user.UserId), ("Password", encryptedNewPassword), ("State", passwordExpiredState.ToString()));
        }

        /// <summary>The user's last passwords (encrypted), newest first.</summary>
        public IList<string> GetPasswordHistory(int userId, int generations)
        {
            // The history includes the password now in use, because ChangeUserPassword writes each
            // new password there too. For example, generations 3 returns the current password and
            // the two before it.
            return SqlDataAccess.Query("SELECT Password FROM UserPasswordHistory WHERE UserId = @UserId ORDER BY ChangedUtc DESC LIMIT @Generations",
                r => r.Value<string>("Password"), ("UserId", userId), ("Generations", generations));
        }
        /// <summary>Records each acceptance: its user, policy, version, the client's parameters and the time.</summary>
        public void AcceptPolicies(IPoliciesAcceptanceData policiesAcceptanceData)
        {
            // Each acceptance becomes one JSON object. AdditionalData is serialized on its own
            // first, so it travels as a JSON string inside the array, and r->>'AdditionalData'
            // stores that inner text unchanged.
            var rows = policiesAcceptanceData.Select(o => new
            {
                o.User.UserId,
                PolicyType = o.PoliciesAcceptanceType.ToString(),
                o.Version,
                AdditionalData = o.AdditionalData == null ? null : JsonConvert.SerializeObject(o.AdditionalData.ToPolicyAcceptanceDtoCollection())
            });
            // jsonb_array_elements makes one row per array element, so an empty collection inserts
            // nothing. Because now() is fixed for the transaction, all acceptances from one call
            // share one AcceptedUtc.
            SqlDataAccess.Execute(
                "INSERT INTO UserPolicyAcceptances (UserId, PolicyType, Version, AdditionalData, AcceptedUtc) " +
                "SELECT (r->>'UserId')::int, r->>'PolicyType', r->>'Version', r->>'AdditionalData', now() AT TIME ZONE 'utc' FROM jsonb_array_elements(@Rows::jsonb) r",
                ("Rows", JsonConvert.SerializeObject(rows)));
        }
        /// <summary>Withdraws the users' standing acceptances of the policies; one result for each acceptance withdrawn.</summary>
        public IPoliciesInvalidateDataResult InvalidatePolicies(IPoliciesInvalidateData policiesInvalidateData)
        {
            // The User object's id is used when User is set; otherwise the bare UserId is used.
            var rows = policiesInvalidateData.Select(o => new { UserId = o.User?.UserId ?? o.UserId, PolicyType = o.PolicyType.ToString() });
            var result = new PoliciesInvalidateDataResult();
            // Only acceptances still standing (InvalidatedUtc null) change, and RETURNING gives
            // one row per acceptance changed. A user with two open versions of a policy yields two
            // results; a policy already withdrawn yields none. A pair listed twice still updates
            // each acceptance once, because PostgreSQL's UPDATE … FROM uses a single joined row
            // for each target row.
            result.AddRange(SqlDataAccess.Query(
                "UPDATE UserPolicyAcceptances a SET InvalidatedUtc = now() AT TIME ZONE 'utc' FROM jsonb_array_elements(@Rows::jsonb) r " +
                "WHERE a.InvalidatedUtc IS NULL AND a.UserId = (r->>'UserId')::int AND a.PolicyType = r->>'PolicyType' RETURNING a.UserId, a.PolicyType, a.Version",
                r => new PolicyInvalidateDataResultDto
                {
                    UserId = r.Value<int>("UserId"),
                    PolicyType = r.Value<PoliciesAcceptanceTypesEnum>("PolicyType"),
                    Version = r.Value<string>("Version")
                },
                ("Rows", JsonConvert.SerializeObject(rows))));
            return result;
        }

        /// <summary>
        /// Shared with DevicesDataManagerAdl. Any query that feeds ReadUser must select these
        /// columns plus AccountNumber, ServicePackage, CareGiverType and PackageCode, even if only
        /// as NULL.
        /// </summary>
        internal const string UserColumns = "u.UserId, u.UserName, u.FirstName, u.Email, u.Role, u.LanguageId, u.VendorId, u.IsReadOnly, u.Password, u.PasswordExpiredState, u.HomePhone";

        /// <summary>The one user of the condition (on @Value), with its first panel's account, package and care-giver type; null when none.</summary>
        private static IBaseAdlUser GetUserWhere(string condition, object value)
        {
            // LEFT JOIN LATERAL … ON true keeps users with no panel (their panel columns are
            // null). For the other users, ORDER BY pu.PanelId LIMIT 1 takes the lowest-numbered
            // panel. The condition text comes only from the constant strings in the GetUser
            // overloads, and the value itself is passed as a parameter.
            return SqlDataAccess.QueryFirst(
                $"SELECT {UserColumns}, pa.AccountNumber, pa.ServicePackage, pa.CareGiverType, pa.PackageCode FROM Users u LEFT JOIN LATERAL (" +
                "SELECT p.AccountNumber, p.ServicePackage, pu.CareGiverType, sp.PackageCode FROM PanelUsers pu JOIN Panels p ON p.PanelId = pu.PanelId " +
                "LEFT JOIN Accounts a ON a.AccountNumber = p.AccountNumber LEFT JOIN ServicePackages sp ON sp.ServicePackageId = a.ServicePackageId " +
                $"WHERE pu.UserId = u.UserId ORDER BY pu.PanelId LIMIT 1) pa ON true WHERE {condition} AND NOT u.Archived",
                ReadUser, ("Value", value));
        }

        /// <summary>A resident, an administrator (MiProGuarantor) or, any other role, a caregiver.</summary>
        internal static IBaseAdlUser ReadUser(SqlDataReader r)
        {
            // The role is parsed from its stored enum name.
            var role = r.Value<AdlUserRolesEnum>("Role");
            IBaseAdlUser user;
            if (role == AdlUserRolesEnum.Resident)
            {
                // A resident gets its panel's account, package and package code, but no password,
                // expiry state or home phone.
                var resident = IocManager.Instance.Resolve<IResidentAdlUser>();
                resident.AccountNumber = r.Value<string>("AccountNumber");
                resident.PanelServicePackage = r.Value<PanelServicePackages?>("ServicePackage");
                resident.ServicePackageCode = r.Value<string>("PackageCode");
                user = resident;
            }
            else
            {
                INonResidentAdlUser nonResident;
                // MiProGuarantor becomes an administrator. The IsReadOnly set here is set again
                // below for every user.
                if (role == AdlUserRolesEnum.MiProGuarantor)
                {
                    var administrator = IocManager.Instance.Resolve<IAdministratorAdlUser>();
                    administrator.IsReadOnly = r.Value<bool>("IsReadOnly");
                    nonResident = administrator;
                }
                else
                {
                    // Every role other than Resident and MiProGuarantor becomes a caregiver. Its
                    // CareGiverType comes from the joined panel link and is null for a user with
                    // no link.
                    var careGiver = IocManager.Instance.Resolve<ICareGiverAdlUser>();
                    careGiver.CareGiverType = r.Value<CareGiverType>("CareGiverType");
                    nonResident = careGiver;
                }
                // Only non-residents read the password, expiry state and home phone.
                nonResident.Password = r.Value<string>("Password");
                nonResident.PasswordExpiredState = r.Value<UserPasswordExpiredStateEnum>("PasswordExpiredState");
                nonResident.HomePhone = r.Value<string>("HomePhone");
                user = nonResident;
            }
            // All three kinds share these fields, so they are set once after the branch.
            user.UserId = r.Value<int>("UserId");
            user.UserName = r.Value<string>("UserName");
            user.FirstName = r.Value<string>("FirstName");
            user.Email = r.Value<string>("Email");
            user.LanguageId = r.Value<int>("LanguageId");
            user.VendorId = r.Value<int>("VendorId");
            user.IsReadOnly = r.Value<bool>("IsReadOnly");
            return user;
        }

        private static IGetUserResponseList GetUserResponses(string condition, int vendorId)
        {
            // One list object is resolved once and filled row by row.
            var list = IocManager.Instance.Resolve<IGetUserResponseList>();
            // The conditions come from GetUsers, GetDeactivateUser and GetDeleteUsers.
            // CareGiverType is taken from the user's lowest-numbered panel link and is null for a
            // user with no link.
            foreach (var response in SqlDataAccess.Query(
                "SELECT u.UserId, u.UserName, u.FirstName, u.Email, u.Role, u.HomePhone, u.MobilePhone, u.LanguageId, " +
                "(SELECT pu.CareGiverType FROM PanelUsers pu WHERE pu.UserId = u.UserId ORDER BY pu.PanelId LIMIT 1) AS CareGiverType " +
                $"FROM Users u WHERE u.VendorId = @VendorId AND {condition} ORDER BY u.UserId",
                r =>
                {
                    // ReadResponse returns the object it was given, so the cast back to
                    // IGetUserResponse holds.
                    var response = (IGetUserResponse)ReadResponse(r, IocManager.Instance.Resolve<IGetUserResponse>());
                    response.HomePhone = r.Value<string>("HomePhone");
                    response.CellPhoneNumber = r.Value<string>("MobilePhone");
                    // LanguageId is read as nullable here, unlike in ReadUser.
                    response.LanguageId = r.Value<int?>("LanguageId");
                    response.CareGiver = r.Value<CareGiverType?>("CareGiverType");
                    return response;
                },
                ("VendorId", vendorId)))
            {
                list.Add(response);
            }
            return list;
        }

        /// <summary>
        /// Fills the five fields that both response kinds share and returns the same object, so
        /// callers can cast it back to the type they resolved.
        /// </summary>
        private static IUserResponse ReadResponse(SqlDataReader r, IUserResponse response)
        {
            response.UserId = r.Value<int>("UserId");
            response.UserName = r.Value<string>("UserName");
            response.FirstName = r.Value<string>("FirstName");
            response.Email = r.Value<string>("Email");
            response.Role = r.Value<AdlUserRolesEnum>("Role");
            return response;
        }

        /// <summary>The panel @PanelId or, when it is 0, the panel of the account @Account (p: Panels).</summary>
        private const string PanelOrAccount = "(p.PanelId = @PanelId OR (@PanelId = 0 AND p.AccountNumber = @Account))";
        /// <summary>The users (u) of the roles @Roles, linked to the panel (pu) as the care-giver types @Types (each null: any).</summary>
        private const string RolesAndCareGiverTypes = Roles + " AND (@Types::text ARRAY IS NULL OR pu.CareGiverType = ANY(@Types::text ARRAY))";
        /// <summary>The users (u) of the roles @Roles (null: any), the role's name compared without case.</summary>
        private const string Roles = "(@Roles::text ARRAY IS NULL OR upper(u.Role) = ANY(SELECT upper(r) FROM unnest(@Roles::text ARRAY) r))";
    }
}
