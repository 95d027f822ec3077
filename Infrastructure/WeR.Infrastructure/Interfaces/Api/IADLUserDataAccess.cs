/*
 * Data access for users: lookups by several keys, filtered listings, creating, updating,
 * deactivating and archiving users, and tying users to accounts and panels. It also covers session
 * and password-reset tokens, password history and policy acceptance.
 * ExternalPartySessionTokenParametersExtensions uses IsUserSessionToken to decide whether an
 * external party's session still holds.
 */
using System.Collections.Generic;
using System.Globalization;
using WeR.Infrastructure.Entites.User;
using WeR.Infrastructure.Enums.ExternalParty;
using WeR.Infrastructure.Interfaces.PoliciesAcceptance;
using WeR.Infrastructure.Interfaces.Users;

namespace WeR.Infrastructure.Interfaces.Api
{
    public interface IADLUserDataAccess
    {
        List<LanguageDto> GetLanguages();
        CultureInfo GetUserLangugeInfoByPanelId(int panelId);
        int GetPanelUserSensitivity(int panelId);
        AlertPreferencesSettings GetResidentAlertSettings(string accountId);

        IBaseAdlUser GetUser(string userName);
        IBaseAdlUser GetUser(int userId);
        IBaseAdlUser GetUserByEmail(string eMail);
        IBaseAdlUser GetUserByGeneralId(string generalId);
        IBaseAdlUser GetUserByServiceProviderAccount(string serviceProviderAccount);
        IBaseAdlUser GetUserByMobilePhone(string mobilePhone);
        IList<IUserResponse> GetUsersForAccountByEmail(string emailPrefix, int vendorId, IEnumerable<AdlUserRolesEnum> userTypes, IEnumerable<CareGiverType> careGiverTypes);
        /// <summary>
        /// These three filtered listings all return IGetUserResponseList; deleted users take their
        /// own filter type, IDeleteUserFilter.
        /// </summary>
        IGetUserResponseList GetUsers(IUserFilter userFilter);
        IGetUserResponseList GetDeactivateUser(IUserFilter userFilter);
        IGetUserResponseList GetDeleteUsers(IDeleteUserFilter userFilter);
        IList<IBaseAdlUser> GetUsersForAccount(string accountIdentifier, int panelId, IEnumerable<AdlUserRolesEnum> userTypes, IEnumerable<CareGiverType> careGiverTypes);
        /// <summary>
        /// It takes the same selection parameters as GetUsersForAccount, but returns each user's
        /// settings rather than the user.
        /// </summary>
        IList<UserSettings> GetUsersSettingsForAccount(string accountIdentifier, int panelId, IEnumerable<AdlUserRolesEnum> userTypes, IEnumerable<CareGiverType> careGiverTypes);

        bool AddUser(IBaseAdlUser adlUser);
        bool UpdateUser(IBaseAdlUser adlUser);
        void DeactivateUser(int userId);
        void MoveUserToArchive(int userId);
        void AssociateUser(bool isAdd, string accountIdentifier, int panelId, string userName, int userId, CareGiverType careGiverType, IAlertPreferences alertPreferences, ICommunicationMethods communicationMethods);
        /// <summary>
        /// Unlike AssociateUser, it takes the user object itself instead of the account identifier,
        /// name and id, and has no isAdd flag.
        /// </summary>
        void AddAndAssociateUser(int panelId, IBaseAdlUser adlUser, CareGiverType careGiverType, IAlertPreferences alertPreferences, ICommunicationMethods communicationMethods);
        /// <summary>
        /// It takes the same account, panel, name and id as AssociateUser, but no caregiver type,
        /// preferences or communication methods.
        /// </summary>
        void DisassociateUser(string accountIdentifier, int panelId, string userName, int userId);

        void RemoveTokensForUser(int userId, IEnumerable<string> tokensToKeep);
        AuthenticationProviderTypesEnum DeleteFromUserSessionToken(string token);
        /// <summary>
        /// ValidateSessionTokenHeld calls this with the session user's id and token and the
        /// parameters' provider; a false result throws AuthorizationException with InvalidToken.
        /// </summary>
        bool IsUserSessionToken(int userId, string token, AuthenticationProviderTypesEnum authenticationProvider);
        void SetUserResetPasswordToken(IBaseAdlUser user, IUserResetPasswordToken userResetPasswordToken);
        /// <summary>
        /// Returns the token together with its user, and that result can then become a reset-token
        /// session user.
        /// </summary>
        IUserResetPasswordTokenWithUser GetUserByResetPasswordToken(string resetPasswordToken, string userName);
        void ChangeUserPassword(IBaseAdlUser user, string encryptedNewPassword, IUserResetPasswordToken resetPasswordToken, UserPasswordExpiredStateEnum passwordExpiredState);
        IList<string> GetPasswordHistory(int userId, int generations);

        void AcceptPolicies(IPoliciesAcceptanceData policiesAcceptanceData);
        IPoliciesInvalidateDataResult InvalidatePolicies(IPoliciesInvalidateData policiesInvalidateData);
    }
}
