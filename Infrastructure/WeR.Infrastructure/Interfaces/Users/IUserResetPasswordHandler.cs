/*
 * Reset-password steps: create a token, validate a token paired with its user, and notify the user
 * with the token.
 */
using WeR.Infrastructure.Interfaces.Api;

namespace WeR.Infrastructure.Interfaces.Users
{
    public interface IUserResetPasswordHandler
    {
        IUserResetPasswordToken CreateTempToken();
        bool Validate(IUserResetPasswordTokenWithUser userToken);
        void SendResetPasswordNotification(IBaseAdlUser user, IUserResetPasswordToken resetPasswordToken);
    }
}
