namespace WeR.Infrastructure.Interfaces.Users
{
    /// <summary>
    /// The alert preferences a new user gets.
    /// </summary>
    public interface IAlertPreferencesDefaults
    {
        IAlertPreferences AlertPreferences { get; }
    }
}
