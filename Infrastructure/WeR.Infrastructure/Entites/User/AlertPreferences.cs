using WeR.Infrastructure.Interfaces.Users;

namespace WeR.Infrastructure.Entites.User
{
    /// <summary>
    /// The alerts a user of an account wants (kept with the user's link to the panel, as JSON).
    /// </summary>
    public class AlertPreferences : AlertPreferencesSettings, IAlertPreferences
    {
    }
}
