using System;
using ElraRa.Infrastructure.Interfaces.Api;
using ElraRa.Infrastructure.Interfaces.TempToken;

namespace BL.Users;

public class UserResetPasswordToken : IUserResetPasswordToken
{
    public DateTime IssueTime { get; set; }
    public string Token { get; set; }
    public TempTokenTypeEnum TempTokenType => TempTokenTypeEnum.ResetPassword;
}
