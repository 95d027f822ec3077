namespace WeR.Infrastructure.Interfaces.Users
{
    /// <summary>
    /// An attempt to register a phone number.
    /// </summary>
    public interface IPhoneNumberRegistrationAttemptData
    {
    }
}
