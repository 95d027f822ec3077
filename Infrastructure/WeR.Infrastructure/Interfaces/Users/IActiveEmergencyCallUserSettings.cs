/*
 * A user's emergency call settings: whether calling is on, which kind of number to use, and a
 * custom number.
 */
using WeR.Infrastructure.Enums.User;

namespace WeR.Infrastructure.Interfaces.Users
{
    public interface IActiveEmergencyCallUserSettings
    {
        bool EnableCall { get; set; }
        EmergencyPhoneNumberTypes PhoneNumberType { get; set; }
        string CustomPhoneNumber { get; set; }
    }
}
