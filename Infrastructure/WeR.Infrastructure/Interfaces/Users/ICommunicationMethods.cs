namespace WeR.Infrastructure.Interfaces.Users
{
    /// <summary>
    /// The ways a user is reached.
    /// </summary>
    public interface ICommunicationMethods
    {
    }
}
