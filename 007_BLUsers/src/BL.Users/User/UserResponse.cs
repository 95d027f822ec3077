using WeR.Infrastructure.Interfaces.Users;

namespace BL.Users.User
{
    /// <summary>
    /// A user as a request answers it.
    /// </summary>
    public class UserResponse : IUserResponse
    {
    }
}
