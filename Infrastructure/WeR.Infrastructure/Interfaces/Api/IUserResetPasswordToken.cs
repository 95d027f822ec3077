using WeR.Infrastructure.Interfaces.TempToken;

namespace WeR.Infrastructure.Interfaces.Api
{
    /// <summary>
    /// A token that lets a user set a new password.
    /// </summary>
    public interface IUserResetPasswordToken
    {
        DateTime IssueTime { get; set; }
        string Token { get; set; }
        TempTokenTypeEnum TempTokenType { get; }
    }
}
