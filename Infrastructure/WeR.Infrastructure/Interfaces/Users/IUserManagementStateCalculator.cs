/*
 * Decides, from the session user, whether it may update a given user and what permission it holds.
 */
namespace WeR.Infrastructure.Interfaces.Users
{
    public interface IUserManagementStateCalculator
    {
        bool IsAllowedToUpdateUser(IAdlSessionUser sessionUser, IBaseAdlUser adlUser);
        IUserPermissionResponse GetUserPermission(IAdlSessionUser sessionUser);
    }
}
