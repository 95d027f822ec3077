using WeR.Infrastructure.Interfaces.Users;

namespace BL.Users.User
{
    /// <summary>
    /// A user as a request answers it.
    /// </summary>
    public class UserResponse : IUserResponse
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string Email { get; set; }
        public AdlUserRolesEnum Role { get; set; }
    }
}
