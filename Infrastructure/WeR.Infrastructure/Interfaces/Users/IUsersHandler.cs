/*
 * Central user operations for accounts and panels: lookups by name, id, email, general id or
 * service provider account; filtered listings; add, update, deactivate and delete; associating
 * users with panels along with care type, alert preferences and communication methods; and
 * passwords, reset requests, session tokens, policy acceptance and per-vendor management policy.
 */
using System.Collections.Generic;
using WeR.Infrastructure.Entites.User;
using WeR.Infrastructure.Enums.ExternalParty;
using WeR.Infrastructure.Interfaces.PoliciesAcceptance;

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

        IBaseAdlUser GetUser(string userName);
        IBaseAdlUser GetUser(int userId);
        IBaseAdlUser GetUserByEmail(string eMail);
        IBaseAdlUser GetUserByGeneralId(string generalId);
        IBaseAdlUser GetUserByServiceProviderAccount(string serviceProviderAccount);
        /// <summary>
        /// Matches by email prefix within one vendor and returns IUserResponse items, not
        /// IBaseAdlUser.
        /// </summary>
        IList<IUserResponse> GetUsersForAccountByEmail(string emailPrefix, int vendorId, IEnumerable<AdlUserRolesEnum> userTypes = null, IEnumerable<CareGiverType> careGiverTypes = null);
        IGetUserResponseList GetUsers(IUserFilter userFilter);
        IGetUserResponseList GetDeactivateUser(IUserFilter userFilter);
        IGetUserResponseList GetDeleteUsers(IDeleteUserFilter userFilter);
        IList<UserSettings> GetUsersSettingsForAccount(string accountIdentifier, int panelId, IEnumerable<AdlUserRolesEnum> userTypes, IEnumerable<CareGiverType> careGiverTypes);
        bool AddUser(IBaseAdlUser adlUser);
        bool UpdateUser(IBaseAdlUser adlUser);
        void DeactivateUser(int userId);
        void DeleteUser(int userId);
        /// <summary>
        /// Carries both the association and its settings (care type, alert preferences and
        /// communication methods), with the user given by both name and id.
        /// </summary>
        void AssociateUser(bool IsAdd, string accountIdentifier, int panelId, string userName, int userId, CareGiverType careGiverType, IAlertPreferences alertPreferences, ICommunicationMethods communicationMethods);
        /// <summary>
        /// Creates the user and ties it to the panel in one call, with the same settings as
        /// AssociateUser but no account identifier.
        /// </summary>
        void AddAndAssociateUser(int panelId, IBaseAdlUser adlUser, CareGiverType careGiverType, IAlertPreferences alertPreferences, ICommunicationMethods communicationMethods);
        void DisassociateUser(string accountIdentifier, int panelId, string userName, int userId);
        void RemoveTokensForUser(int userId, IEnumerable<string> tokensToKeep = null);
        bool IsUserAssociatedWithPanel(int userId, int panelId);
        IUserManagementPolicy GetUserManagementPolicy(int vendorId);
        /// <summary>
        /// Takes only the user; the overload below takes a user name, reset token and new password
        /// instead.
        /// </summary>
        void HandleResetPasswordRequest(IBaseAdlUser user);
        void HandleResetPasswordRequest(string userName, string resetPasswordToken, string newPassword);
        /// <summary>
        /// Takes no current password, unlike ChangeUserPassword below, and accepts any
        /// IBaseAdlUser.
        /// </summary>
        void ChangeUserPasswordByAnotherUser(IBaseAdlUser user, string newPassword);
        /// <summary>
        /// Limited to INonResidentAdlUser, the interface that declares Password; tokensToKeep is
        /// the same kind of list that RemoveTokensForUser takes.
        /// </summary>
        void ChangeUserPassword(INonResidentAdlUser user, string currentPassword, string newPassword, IEnumerable<string> tokensToKeep);
        void AcceptPolicies(IPoliciesAcceptanceData policiesAcceptanceData);
        IPoliciesInvalidateDataResult InvalidatePolicies(IPoliciesInvalidateData policiesInvalidateData);
        AuthenticationProviderTypesEnum DeleteFromUserSessionToken(string token);
    }
}
