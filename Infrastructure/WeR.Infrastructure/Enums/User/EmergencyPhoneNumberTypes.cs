/*
 * Whether an emergency phone number is the vendor's or a custom one.
 */
namespace WeR.Infrastructure.Enums.User
{
    public enum EmergencyPhoneNumberTypes
    {
        Vendor,
        Custom
    }
}
