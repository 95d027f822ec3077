namespace WeR.Infrastructure.Interfaces.Api
{
    /// <summary>
    /// The account of a user.
    /// </summary>
    public interface IAccount
    {
    }
}
