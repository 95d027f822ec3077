/*
 * An administrator user: redeclares IsReadOnly with new and carries its permission answer.
 */
namespace WeR.Infrastructure.Interfaces.Users
{
    public interface IAdministratorAdlUser : INonResidentAdlUser
    {
        new bool IsReadOnly { get; set; }
        IUserPermissionResponse Permissions { get; set; }
    }
}
