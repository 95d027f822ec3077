/*
 * Checks what a session user may do to other users; the Validate methods return void, and
 * FilterUsersForLoginUser returns a list of users for the signed-in user and an account id.
 */
namespace WeR.Infrastructure.Interfaces.Users
{
    public interface IUserManagementValidator
    {
        void ValidateAddUser(IAdlSessionUser sessionUser, bool isReadOnly);
        IList<IBaseAdlUser> FilterUsersForLoginUser(IBaseAdlUser loggedInUser, IList<IBaseAdlUser> users, string accountId);
        void ValidateUpdateUserReadOnlyValue(IAdlSessionUser sessionUser, IBaseAdlUser adlUser, bool isReadOnlyNewValue);
        void ValidateEditUser(IAdlSessionUser sessionUser, IBaseAdlUser adlUser);
        void ValidateDeleteUser(IAdlSessionUser sessionUser, IBaseAdlUser adlUser);
        void ValidateDisassociateUser(IAdlSessionUser sessionUser, IBaseAdlUser adlUser);
    }
}
