using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Entites.User;
using WeR.Infrastructure.Enums.ExternalParty;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.PoliciesAcceptance;
using WeR.Infrastructure.Interfaces.Users;

namespace WeR.DataAccess.ADL
{
    public class AdlUserDataAccess : IADLUserDataAccess
    {
        public List<LanguageDto> GetLanguages()
        {
            return SqlDataAccess.Query("SELECT LanguageId, LanguageKey FROM Languages ORDER BY LanguageId",
                r => new LanguageDto { LanguageId = r.Value<int>("LanguageId"), LanguageKey = r.Value<string>("LanguageKey") });
        }

        /// <summary>The culture of the panel's resident's language; null when the panel has no resident.</summary>
        public CultureInfo GetUserLangugeInfoByPanelId(int panelId)
        {
            var languageKey = SqlDataAccess.Scalar<string>(
                "SELECT l.LanguageKey FROM PanelUsers pu JOIN Users u ON u.UserId = pu.UserId JOIN Languages l ON l.LanguageId = u.LanguageId " +
                "WHERE pu.PanelId = @PanelId AND u.Role = 'Resident'", ("PanelId", panelId));
            return languageKey == null ? null : new CultureInfo(languageKey);
        }

        public int GetPanelUserSensitivity(int panelId) => throw new NotImplementedException();
        public AlertPreferencesSettings GetResidentAlertSettings(string accountId) => throw new NotImplementedException();
        public IBaseAdlUser GetUser(string userName) => throw new NotImplementedException();
        public IBaseAdlUser GetUser(int userId) => throw new NotImplementedException();
        public IBaseAdlUser GetUserByEmail(string eMail) => throw new NotImplementedException();
        public IBaseAdlUser GetUserByGeneralId(string generalId) => throw new NotImplementedException();
        public IBaseAdlUser GetUserByServiceProviderAccount(string serviceProviderAccount) => throw new NotImplementedException();
        public IBaseAdlUser GetUserByMobilePhone(string mobilePhone) => throw new NotImplementedException();
        public IList<IUserResponse> GetUsersForAccountByEmail(string emailPrefix, int vendorId, IEnumerable<AdlUserRolesEnum> userTypes, IEnumerable<CareGiverType> careGiverTypes) => throw new NotImplementedException();
        public IGetUserResponseList GetUsers(IUserFilter userFilter) => throw new NotImplementedException();
        public IGetUserResponseList GetDeactivateUser(IUserFilter userFilter) => throw new NotImplementedException();
        public IGetUserResponseList GetDeleteUsers(IDeleteUserFilter userFilter) => throw new NotImplementedException();
        /// <summary>The users of the account's panel (or of the panel given) in the roles given: residents, administrators, caregivers.</summary>
        public IList<IBaseAdlUser> GetUsersForAccount(string accountIdentifier, int panelId, IEnumerable<AdlUserRolesEnum> userTypes, IEnumerable<CareGiverType> careGiverTypes) =>
            SqlDataAccess.Query("SELECT u.* FROM Users u JOIN PanelUsers pu ON pu.UserId = u.UserId JOIN Panels p ON p.PanelId = pu.PanelId " +
                "WHERE (p.AccountNumber = @AccountNumber OR p.PanelId = @PanelId) AND u.Role = ANY(@Roles)", r =>
            {
                var role = r.Value<AdlUserRolesEnum>("Role");
                IBaseAdlUser user = role == AdlUserRolesEnum.Resident ? IocManager.Instance.Resolve<IResidentAdlUser>()
                    : role is AdlUserRolesEnum.Admin or AdlUserRolesEnum.MiProGuarantor ? IocManager.Instance.Resolve<IAdministratorAdlUser>()
                    : IocManager.Instance.Resolve<ICareGiverAdlUser>();
                user.UserId = r.Value<int>("UserId");
                user.UserName = r.Value<string>("UserName");
                user.FirstName = r.Value<string>("FirstName");
                user.Email = r.Value<string>("Email");
                user.LanguageId = r.Value<int>("LanguageId");
                user.VendorId = r.Value<int>("VendorId");
                user.IsReadOnly = r.Value<bool>("IsReadOnly");
                return user;
            }, ("AccountNumber", accountIdentifier), ("PanelId", panelId), ("Roles", (userTypes ?? Enum.GetValues<AdlUserRolesEnum>()).Select(o => o.ToString()).ToArray()));
        public IList<UserSettings> GetUsersSettingsForAccount(string accountIdentifier, int panelId, IEnumerable<AdlUserRolesEnum> userTypes, IEnumerable<CareGiverType> careGiverTypes) => throw new NotImplementedException();
        public bool AddUser(IBaseAdlUser adlUser) => throw new NotImplementedException();
        public bool UpdateUser(IBaseAdlUser adlUser) => throw new NotImplementedException();
        public void DeactivateUser(int userId) => throw new NotImplementedException();
        public void MoveUserToArchive(int userId) => throw new NotImplementedException();
        public void AssociateUser(bool isAdd, string accountIdentifier, int panelId, string userName, int userId, CareGiverType careGiverType, IAlertPreferences alertPreferences, ICommunicationMethods communicationMethods) => throw new NotImplementedException();
        public void AddAndAssociateUser(int panelId, IBaseAdlUser adlUser, CareGiverType careGiverType, IAlertPreferences alertPreferences, ICommunicationMethods communicationMethods) => throw new NotImplementedException();
        public void DisassociateUser(string accountIdentifier, int panelId, string userName, int userId) => throw new NotImplementedException();
        public void RemoveTokensForUser(int userId, IEnumerable<string> tokensToKeep) => throw new NotImplementedException();
        public AuthenticationProviderTypesEnum DeleteFromUserSessionToken(string token) => throw new NotImplementedException();
        public void SetUserResetPasswordToken(IBaseAdlUser user, IUserResetPasswordToken userResetPasswordToken) => throw new NotImplementedException();
        public IUserResetPasswordTokenWithUser GetUserByResetPasswordToken(string resetPasswordToken, string userName) => throw new NotImplementedException();
        public void ChangeUserPassword(IBaseAdlUser user, string encryptedNewPassword, IUserResetPasswordToken resetPasswordToken, UserPasswordExpiredStateEnum passwordExpiredState) => throw new NotImplementedException();
        public void AcceptPolicies(IPoliciesAcceptanceData policiesAcceptanceData) => throw new NotImplementedException();
        public IPoliciesInvalidateDataResult InvalidatePolicies(IPoliciesInvalidateData policiesInvalidateData) => throw new NotImplementedException();
    }
}
