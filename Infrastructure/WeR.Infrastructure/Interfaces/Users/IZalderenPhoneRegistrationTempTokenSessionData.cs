/*
 * Session data of a phone registration temporary token: the user, the issue time, the token and
 * the attempt data.
 */
namespace WeR.Infrastructure.Interfaces.Users
{
    public interface IZalderenPhoneRegistrationTempTokenSessionData
    {
        int UserId { get; set; }
        DateTime IssueTime { get; set; }
        string Token { get; set; }
        IPhoneNumberRegistrationAttemptData PhoneNumberRegistrationAttemptData { get; set; }
    }
}
