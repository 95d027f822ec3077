namespace WeR.Infrastructure.Entites.User
{
    /// <summary>
    /// The settings of a user of an account.
    /// </summary>
    public class UserSettings
    {
        public int UserId { get; set; }
        public AlertPreferencesSettings AlertPreferences { get; set; }
    }
}
