/*
 * Decides whether user-management actions are permitted, based on the acting user's role and a
 * configured permission level. A new policy starts empty, and while IsEmpty is true both checks
 * allow everything. Once it is not empty, the read-only check allows only setting the value the
 * user already has, and the update check compares the role against UpdateRequiredPermissionType.
 */
using WeR.Infrastructure.Enums.User;
using WeR.Infrastructure.Interfaces.Users;

namespace BL.Users.User;

public class UserManagementPolicy : IUserManagementPolicy
{
    public bool IsEmpty { get; set; }

    public UserManagementPolicyUpdateRequiredPermissionTypeEnum UpdateRequiredPermissionType { get; set; }

    public UserManagementPolicy()
    {
        IsEmpty = true;
        UpdateRequiredPermissionType = UserManagementPolicyUpdateRequiredPermissionTypeEnum.Admin;
    }

    public bool IsAllowedToUpdateReadOnlyValue(AdlUserRolesEnum performingActionUser, IBaseAdlUser user, bool readOnlyValueToSet)
    {
        if (IsEmpty)
        {
            return true;
        }

        // Only a no-op is accepted: if user.IsReadOnly is false and readOnlyValueToSet is true,
        // the call returns false.
        if (readOnlyValueToSet == user.IsReadOnly)
        {
            return true;
        }

        return false;
    }

    public bool IsAllowedToUpdateUser(AdlUserRolesEnum performingActionUser)
    {
        if (IsEmpty)
        {
            return true;
        }

        // Admin requires the Admin role, RwRoleOrAdmin accepts Admin or Rw, and any other enum
        // value allows the update.
        switch (UpdateRequiredPermissionType)
        {
            case UserManagementPolicyUpdateRequiredPermissionTypeEnum.Admin:
                return performingActionUser == AdlUserRolesEnum.Admin;
            case UserManagementPolicyUpdateRequiredPermissionTypeEnum.RwRoleOrAdmin:
                if (performingActionUser != AdlUserRolesEnum.Admin)
                {
                    return performingActionUser == AdlUserRolesEnum.Rw;
                }
                else
                {
                    return true;
                }

            default:
                return true;
        }
    }
}
