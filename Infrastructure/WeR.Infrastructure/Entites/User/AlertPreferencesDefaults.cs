using WeR.Infrastructure.Interfaces.Users;

namespace WeR.Infrastructure.Entites.User
{
    /// <summary>
    /// The alert preferences a vendor gives its new users.
    /// </summary>
    public class AlertPreferencesDefaults : IAlertPreferencesDefaults
    {
        public IAlertPreferences AlertPreferences { get; set; }
    }
}
