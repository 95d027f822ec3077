/*
 * Carries a password-reset token string and its issue time as a temporary token.
 */
using System;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.TempToken;

namespace BL.Users;

public class UserResetPasswordToken : IUserResetPasswordToken
{
    public DateTime IssueTime { get; set; }
    public string Token { get; set; }
    /// <summary>
    /// Fixed for every instance, so callers cannot change the token kind.
    /// </summary>
    public TempTokenTypeEnum TempTokenType => TempTokenTypeEnum.ResetPassword;
}
