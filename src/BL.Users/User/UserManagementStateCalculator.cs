/*
 * Builds the permission response for a session user by deriving IsReadOnly from an update check.
 * The public two-argument check ignores the target user and delegates to the private overload,
 * which returns true.
 */
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.Response.Api.Users;

namespace BL.Users.User;

public class UserManagementStateCalculator : IUserManagementStateCalculator
{
    private readonly IUsersHandler _usersHandler;

    public UserManagementStateCalculator(IUsersHandler usersHandler)
    {
        _usersHandler = usersHandler;
    }

    public bool IsAllowedToUpdateUser(IAdlSessionUser sessionUser, IBaseAdlUser adlUser)
    {
        return IsAllowedToUpdateUser(sessionUser);
    }

    private bool IsAllowedToUpdateUser(IAdlSessionUser sessionUser)
    {
        return true;
    }

    public IUserPermissionResponse GetUserPermission(IAdlSessionUser sessionUser)
    {
        IUserPermissionResponse response;
        // IsReadOnly is the negation of the update check, so with the check returning true the
        // response always has IsReadOnly false.
        var isAllowToUpdateUser = IsAllowedToUpdateUser(sessionUser);

        response = new UserPermissionResponse()
        {
            IsReadOnly = !isAllowToUpdateUser
        };

        return response;
    }
}
