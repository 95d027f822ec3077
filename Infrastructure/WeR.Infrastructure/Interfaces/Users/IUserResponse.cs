namespace WeR.Infrastructure.Interfaces.Users
{
    /// <summary>
    /// A user as a request answers it.
    /// </summary>
    public interface IUserResponse
    {
    }
}
