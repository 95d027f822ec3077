/*
 * Pairs a reset token with its user, then copies the user's id, role and vendor id, plus the token
 * and issue time, into a session user taken from the IoC container.
 */
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.TempToken;
using WeR.Infrastructure.Interfaces.Users;

namespace BL.Users;

public class UserResetPasswordTokenWithUser : UserResetPasswordToken, IUserResetPasswordTokenWithUser
{
    public IBaseAdlUser User { get; set; }

    public IAdlResetTokenSessionUser ToResetTokenSessionUser()
    {
        var ret = IocManager.Instance.Resolve<IAdlResetTokenSessionUser>();
        // User must be set before this call, or this line throws.
        ret.UserId = User.UserId;
        ret.Role = User.Role;
        ret.VendorId = User.VendorId;
        ret.ResetToken = Token;
        ret.IssueTime = IssueTime;
        return ret;
    }
}
