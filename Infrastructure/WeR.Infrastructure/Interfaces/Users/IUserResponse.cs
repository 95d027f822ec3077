namespace WeR.Infrastructure.Interfaces.Users
{
    /// <summary>
    /// A user as a request answers it.
    /// </summary>
    public interface IUserResponse
    {
        int UserId { get; set; }
        string UserName { get; set; }
        string FirstName { get; set; }
        string Email { get; set; }
        AdlUserRolesEnum Role { get; set; }
    }
}
