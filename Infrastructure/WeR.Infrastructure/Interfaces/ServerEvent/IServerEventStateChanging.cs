namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// A server event that tells whether its state differs from a stored one.
    /// </summary>
    public interface IServerEventStateChanging
    {
        bool IsStateChanging(string enumToCompare);
    }
}
