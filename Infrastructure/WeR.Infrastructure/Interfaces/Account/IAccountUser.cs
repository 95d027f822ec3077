/*
 * Describes one user of a registration request: identity and login details, resident code, time
 * zone as an id plus an offset, and the emergency-call and alert-preference settings that go with
 * the user.
 */
using WeR.Infrastructure.Interfaces.Settings.Adl;
using WeR.Infrastructure.Interfaces.Users;

namespace WeR.Infrastructure.Interfaces.Account
{
    /// <summary>
    /// A user of a registration.
    /// </summary>
    public interface IAccountUser
    {
        int Id { get; set; }
        string CellPhone { get; set; }
        string UserName { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string Password { get; set; }
        string ResidentCode { get; set; }
        int TimeZoneId { get; set; }
        int TimeZoneOffset { get; set; }
        IDefaultEmergencyCallSettings DefaultEmergencyCallSettings { get; set; }
        IAlertPreferences AlertPreferences { get; set; }
    }
}
