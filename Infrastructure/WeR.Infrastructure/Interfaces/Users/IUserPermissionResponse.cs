/*
 * A user's permission answer, holding only whether the user is read-only.
 */
namespace WeR.Infrastructure.Interfaces.Users
{
    public interface IUserPermissionResponse
    {
        bool IsReadOnly { get; set; }
    }
}
