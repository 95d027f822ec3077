using WeR.Infrastructure.Enums.User;

namespace WeR.Infrastructure.Interfaces.Users
{
    /// <summary>
    /// Which roles may update users and their read-only flag.
    /// </summary>
    public interface IUserManagementPolicy
    {
        bool IsEmpty { get; set; }
        UserManagementPolicyUpdateRequiredPermissionTypeEnum UpdateRequiredPermissionType { get; set; }
        bool IsAllowedToUpdateReadOnlyValue(AdlUserRolesEnum performingActionUser, IBaseAdlUser user, bool readOnlyValueToSet);
        bool IsAllowedToUpdateUser(AdlUserRolesEnum performingActionUser);
    }
}
