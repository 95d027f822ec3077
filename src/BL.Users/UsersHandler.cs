/*
 * Business-layer user service that passes most user lookups, listings, account associations,
 * deactivation, archiving and token removal straight to the injected ADL user data-access object.
 * Its own logic is in password handling and in reading the user management policy. Every password
 * change goes through the private ChangeUserPassword, which validates the new password, encrypts
 * it and stores it through data access; the public entry points then remove the user's stored
 * tokens. A reset request creates a temporary token, stores it and then sends a notification, and
 * completing a reset looks that token up and validates it before the password changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Entites.PoliciesAcceptance;
using WeR.Infrastructure.Entites.User;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.ExternalParty;
using WeR.Infrastructure.Enums.User;
using WeR.Infrastructure.Exceptions;
using WeR.Infrastructure.General;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Message;
using WeR.Infrastructure.Interfaces.PoliciesAcceptance;
using WeR.Infrastructure.Interfaces.Security;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.JsonEntities;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Attributes;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.SystemParameters;
using WeR.Infrastructure.Infrastructure.Ioc;

namespace BL.Users
{
    /// <summary>
    /// Keeps no state beyond the injected collaborators, so each call depends only on its arguments
    /// and on what data access and the handlers return.
    /// </summary>
    public class UsersHandler : IUsersHandler
    {
        /// <summary>
        /// Static, so all instances share one logger tagged with the Users logical unit.
        /// </summary>
        private static readonly Logger Logger = new Logger(typeof(UsersHandler), WeRLogicalUnit.Users);

        private readonly IADLUserDataAccess _adlUserDataAccess;
        private readonly ISystemParametersManager _systemParametersManager;
        private readonly IUserResetPasswordHandler _userResetPasswordHandler;
        private readonly IUserPasswordHandler _userPasswordHandler;
        /// <summary>
        /// Used only through EncryptPassword, both to check a current password and to encrypt a new
        /// one, so stored and compared values come from the same encryption.
        /// </summary>
        private readonly ISecurityTokenHandler _tokenGenerator;

        public UsersHandler(ISystemParametersManager systemParametersManager, IADLUserDataAccess adlUserDataAccess,
            IUserResetPasswordHandler userResetPasswordHandler, IUserPasswordHandler userPasswordHandler, 
            ISecurityTokenHandler tokenGenerator)
        {
            this._systemParametersManager = systemParametersManager;
            this._adlUserDataAccess = adlUserDataAccess;
            this._userResetPasswordHandler = userResetPasswordHandler;
            this._userPasswordHandler = userPasswordHandler;
            this._tokenGenerator = tokenGenerator;
        }

        [Obsolete("Not used anymore- old imp")]
        public ResponseCode ChangePassword(string email, string oldPassword, string newPassword)
        {
            // Returns Success without reading its arguments or touching storage.
            return ResponseCode.Success;
        }

        public UserTermsAndConditionsData GetUserTermsAndConditionsData(string email)
        {
            Logger.DebugMethodEntrance("GetUserTermsAndConditionsData", email);
            try
            {
                // Always returns null, so callers never get terms data from this method.
                return null;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "GetUserTermsAndConditionsData", email);
                throw;
            }
            finally
            {
                // Runs in finally, so the exit is logged both on return and when the catch block
                // rethrows.
                Logger.DebugMethodExit("GetUserTermsAndConditionsData", email);
            }
        }

        public IBaseAdlUser GetUser(string userName)
        {
            return this._adlUserDataAccess.GetUser(userName);
        }

        public IBaseAdlUser GetUserByEmail(string eMail)
        {
            return this._adlUserDataAccess.GetUserByEmail(eMail);
        }

        public IBaseAdlUser GetUserByGeneralId(string generalId)
        {
            return this._adlUserDataAccess.GetUserByGeneralId(generalId);
        }

        public IBaseAdlUser GetUserByServiceProviderAccount(string serviceProviderAccount)
        {
            return this._adlUserDataAccess.GetUserByServiceProviderAccount(serviceProviderAccount);
        }

        public IBaseAdlUser GetUser(int userId)
        {
            return this._adlUserDataAccess.GetUser(userId);
        }

        /// <summary>
        /// Null role or caregiver filters are passed through unchanged, and data access decides
        /// what null means.
        /// </summary>
        public IList<IUserResponse> GetUsersForAccountByEmail(string emailPrefix, int vendorId,
            IEnumerable<AdlUserRolesEnum> userTypes = null, IEnumerable<CareGiverType> careGiverTypes = null)
        {
            return this._adlUserDataAccess.GetUsersForAccountByEmail(emailPrefix, vendorId, userTypes, careGiverTypes);

        }

        public IGetUserResponseList GetUsers(IUserFilter userFilter)
        {
            return this._adlUserDataAccess.GetUsers(userFilter);
        }

        public IGetUserResponseList GetDeactivateUser(IUserFilter userFilter)
        {
            return this._adlUserDataAccess.GetDeactivateUser(userFilter);
        }


        public void DeactivateUser(int userId)
        {

            this._adlUserDataAccess.DeactivateUser(userId);
        }

        public void DeleteUser(int userId)
        {

            // Deleting is handed to data access as a move to the archive rather than a direct
            // removal.
            this._adlUserDataAccess.MoveUserToArchive(userId);
        }

        public IGetUserResponseList GetDeleteUsers(IDeleteUserFilter userFilter)
        {
            return this._adlUserDataAccess.GetDeleteUsers(userFilter);
        }

        public IList<IBaseAdlUser> GetUsersForAccount(string accountIdentifier, int panelId, IEnumerable<AdlUserRolesEnum> rolesToReturn = null, IEnumerable<CareGiverType> careGiverTypes = null)

        {
            return this._adlUserDataAccess.GetUsersForAccount(accountIdentifier, panelId, rolesToReturn, careGiverTypes);
        }

        public IList<UserSettings> GetUsersSettingsForAccount(string accountIdentifier, int panelId, IEnumerable<AdlUserRolesEnum> userTypes, IEnumerable<CareGiverType> careGiverTypes)
        {
            return this._adlUserDataAccess.GetUsersSettingsForAccount(accountIdentifier, panelId, userTypes, careGiverTypes);
        }

        public bool UpdateUser(IBaseAdlUser adlUser)
        {
            return this._adlUserDataAccess.UpdateUser(adlUser);
        }

        public bool AddUser(IBaseAdlUser adlUser)
        {
            return this._adlUserDataAccess.AddUser(adlUser);
        }
        public void AssociateUser(bool IsAdd, string accountIdentifier, int panelId, string userName, int userId, CareGiverType careGiverType, IAlertPreferences alertPreferences, ICommunicationMethods communicationMethods)
        {
            // The IsAdd flag is forwarded unchanged, so data access chooses between adding and
            // updating the association.
            this._adlUserDataAccess.AssociateUser(IsAdd, accountIdentifier, panelId, userName, userId, careGiverType, alertPreferences, communicationMethods);
        }

        public void AddAndAssociateUser(int panelId, IBaseAdlUser adlUser, CareGiverType careGiverType, IAlertPreferences alertPreferences,
        ICommunicationMethods communicationMethods)
        {
            this._adlUserDataAccess.AddAndAssociateUser(panelId, adlUser, careGiverType, alertPreferences, communicationMethods);
        }

        public void DisassociateUser(string accountIdentifier, int panelId, string userName, int userId)
        {
            this._adlUserDataAccess.DisassociateUser(accountIdentifier, panelId, userName, userId);
        }

        public void RemoveTokensForUser(int userId, IEnumerable<string> tokensToKeep = null)
        {
            // With tokensToKeep left null, no keep list reaches data access.
            this._adlUserDataAccess.RemoveTokensForUser(userId, tokensToKeep);
        }

        public IUserManagementPolicy GetUserManagementPolicy(int vendorId)
        {
            // The lookup key uses the default caller identifier. The loaded rows are then searched
            // for the vendor's own identifier, so the code relies on LoadDefenition also returning
            // rows stored under other caller identifiers.
            var vendorKey = new SystemParameterKey()
            {
                CallerIdentifier = SystemParameterKey.CallerIdentifierDefault,
                CallerName = "UserManagementPolicy",
                ParameterKey = "UpdateRequiredPermissionType"
            };

            var systemParameterData = new SystemParameterData() { SystemParameterKey = vendorKey };
            var systemParametersDataList = _systemParametersManager.LoadDefenition(systemParameterData).ToList();

            // Check if vendor key exist if not use default
            var vendorKeyExist = systemParametersDataList.Any(o => o.SystemParameterKey.CallerIdentifier == vendorId.ToString());
            // For example, with vendorId 42 a row whose CallerIdentifier is "42" is used if one
            // was loaded; otherwise the default identifier's rows apply.
            string vendorKeyToUse = vendorKeyExist ? vendorId.ToString() : SystemParameterKey.CallerIdentifierDefault;

            var data = systemParametersDataList.Where(o => o.SystemParameterKey.CallerIdentifier == vendorKeyToUse);

            // The policy object comes from the IoC container rather than being constructed here,
            // and IsEmpty is cleared to mark it as filled from parameters.
            var userManagementPolicy = WeR.Infrastructure.Infrastructure.Ioc.IocManager.Instance.Resolve<IUserManagementPolicy>();
            userManagementPolicy.IsEmpty = false;

            // Single throws if the chosen identifier has no row with this key, or more than one,
            // so the default entry must exist exactly once when the vendor has none.
            var updateRequiredPermissionType =
                data.Single(
                    o =>
                        o.SystemParameterKey.ParameterKey.Equals("UpdateRequiredPermissionType",
                            StringComparison.InvariantCultureIgnoreCase)).Value;
            // Enum.Parse is case-sensitive here and throws ArgumentException when the stored value
            // names no member; numeric strings are also accepted.
            userManagementPolicy.UpdateRequiredPermissionType = (UserManagementPolicyUpdateRequiredPermissionTypeEnum)Enum.Parse(typeof(UserManagementPolicyUpdateRequiredPermissionTypeEnum), updateRequiredPermissionType);

            return userManagementPolicy;
        }

        public bool IsUserAssociatedWithPanel(int userId, int panelId)
        {
            // An empty account identifier is passed with the panel, and both panel roles and both
            // caregiver types are requested, so any panel user or manager counts as associated.
            return
                _adlUserDataAccess.GetUsersForAccount(string.Empty, panelId,
                    new AdlUserRolesEnum[]
                    {AdlUserRolesEnum.PanelUser, AdlUserRolesEnum.PanelManager},
                    new[] {CareGiverType.NonCareGiverUser, CareGiverType.CareGiverUser})
                    .Any(o => o.UserId == userId);
        }

        public void HandleResetPasswordRequest(IBaseAdlUser user)
        {
            try
            {
                // A user without an email is only logged and the method returns: no token is
                // created, and the caller gets no error.
                if (string.IsNullOrWhiteSpace(user.Email))
                {
                    var  logMsg = string.Format("User does not have mail defined. User Name: {0}; User Email: {1};", user.UserName, user.Email);
                   Logger.ErrorWithoutException("HandleResetPasswordRequest", logMsg, user);
                    return;
                }

                // The token is stored before the notification is sent, so the token delivered to
                // the user already exists when they use it.
                IUserResetPasswordToken userResetPasswordToken = _userResetPasswordHandler.CreateTempToken();

                _adlUserDataAccess.SetUserResetPasswordToken(user, userResetPasswordToken);

                _userResetPasswordHandler.SendResetPasswordNotification(user,
                    userResetPasswordToken);
            }
            finally
            {
            }
        }

        public void HandleResetPasswordRequest(string userName, string resetPasswordToken, string newPassword)
        {
            try
            {
                // The token is looked up together with the user name, so a valid token presented
                // under another user name returns a different result.
                var resetPasswordTokenWithUser = _adlUserDataAccess.GetUserByResetPasswordToken(resetPasswordToken, userName);

                if (!_userResetPasswordHandler.Validate(resetPasswordTokenWithUser))
                {
                    // Any failed validation is reported as an expired token, whatever the actual
                    // reason.
                    throw new BaseServerException() {Response = ResponseCode.UserResetPasswordTokenExpired};
                }

                // The reset token is passed to data access along with the new password, and the
                // password state is set back to Active.
                ChangeUserPassword(resetPasswordTokenWithUser.User, newPassword, resetPasswordTokenWithUser,
                    UserPasswordExpiredStateEnum.Active);
                // No keep list is given, so after a reset none of the user's tokens are listed to
                // keep.
                RemoveTokensForUser(resetPasswordTokenWithUser.User.UserId);
            }
            finally
            {
            }
        }

        public void ChangeUserPasswordByAnotherUser(IBaseAdlUser user, string newPassword)
        {
            try
            {
                // No reset token is involved; the state ChangedByAnotherUser records that the user
                // did not set this password themselves.
                ChangeUserPassword(user, newPassword, null, UserPasswordExpiredStateEnum.ChangedByAnotherUser);
                RemoveTokensForUser(user.UserId);
            }
            finally
            {
            }
        }

        public void ChangeUserPassword(INonResidentAdlUser user, string currentPassword, string newPassword,
           IEnumerable<string> tokensToKeep)
        {
            try
            {
                // The current password is checked first, so a wrong one throws WrongPassword
                // before the new password is validated.
                ValidateCurrentPasswordMatchForUser(user, currentPassword);

                ChangeUserPassword(user, newPassword, null, UserPasswordExpiredStateEnum.Active);

                // tokensToKeep lets the caller name tokens to keep, such as the one for the
                // session making the change.
                RemoveTokensForUser(user.UserId, tokensToKeep);
            }
            finally
            {
            }
        }

        private void ValidateCurrentPasswordMatchForUser(INonResidentAdlUser user, string currentPassword)
        {
            // The encrypted input is compared with the stored password ignoring case, so
            // encryption output that differs only in letter case still matches.
            if (!_tokenGenerator.EncryptPassword(currentPassword).Equals(user.Password, StringComparison.InvariantCultureIgnoreCase))
                throw new AuthorizationException("Wrong password") {Response = ResponseCode.WrongPassword};
        }

        public void AcceptPolicies(IPoliciesAcceptanceData policiesAcceptanceData)
        {
            try
            {
                _adlUserDataAccess.AcceptPolicies(policiesAcceptanceData);
            }
            finally
            {
             }
        }

        public IPoliciesInvalidateDataResult InvalidatePolicies(
            IPoliciesInvalidateData policiesInvalidateData)
        {
            try
            {
                // Returns whatever result data access reports for the invalidation, unchanged.
                return _adlUserDataAccess.InvalidatePolicies(policiesInvalidateData);
            }
            finally
            {
             }
        }

        public AuthenticationProviderTypesEnum DeleteFromUserSessionToken(string token)
        {
            try
            {
                // Returns the authentication provider type reported by data access for the deleted
                // session token.
                return _adlUserDataAccess.DeleteFromUserSessionToken(token);
            }
            finally
            {
            }
        }

        private void ChangeUserPassword(IBaseAdlUser user, string newPassword, IUserResetPasswordToken resetPasswordToken, UserPasswordExpiredStateEnum passwordExpiredState)
        {
            try
            {
                // The password handler receives the user as well as the new password, so its
                // checks can depend on that user.
                var validationPasswordResponseCode = _userPasswordHandler.CheckUserPasswordValid(user, newPassword);

                if (validationPasswordResponseCode != ResponseCode.Success)
                {
                    // The failing response code is used both as the exception message and as its
                    // Response, so callers can read the specific reason.
                    throw new AuthorizationException(validationPasswordResponseCode.ToString()) { Response = validationPasswordResponseCode };
                }

                // Encryption happens only after validation passes, and only the encrypted value is
                // passed to data access.
                string encryptedNewPassword = _tokenGenerator.EncryptPassword(newPassword);

                _adlUserDataAccess.ChangeUserPassword(user, encryptedNewPassword, resetPasswordToken, passwordExpiredState);
            }
            finally
            {
              }
        }
    }
}
