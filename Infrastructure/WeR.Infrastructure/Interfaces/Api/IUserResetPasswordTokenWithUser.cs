/*
 * A reset-password token tied to its user, which can be turned into a reset-token session user.
 */
using WeR.Infrastructure.Interfaces.Users;

namespace WeR.Infrastructure.Interfaces.Api
{
    public interface IUserResetPasswordTokenWithUser : IUserResetPasswordToken
    {
        IBaseAdlUser User { get; set; }
        IAdlResetTokenSessionUser ToResetTokenSessionUser();
    }
}
