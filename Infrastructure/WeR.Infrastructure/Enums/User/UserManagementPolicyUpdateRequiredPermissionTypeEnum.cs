namespace WeR.Infrastructure.Enums.User
{
    /// <summary>
    /// The role a user needs to update other users.
    /// </summary>
    public enum UserManagementPolicyUpdateRequiredPermissionTypeEnum
    {
        Admin,
        RwRoleOrAdmin
    }
}
