namespace WeR.Infrastructure.Interfaces.Users
{
    /// <summary>
    /// The alerts a user asked to get.
    /// </summary>
    public interface IAlertPreferences
    {
    }
}
