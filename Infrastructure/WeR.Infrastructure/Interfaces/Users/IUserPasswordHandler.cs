/*
 * Checks a proposed new password for a user and answers with a ResponseCode.
 */
using WeR.Infrastructure.JsonEntities;

namespace WeR.Infrastructure.Interfaces.Users
{
    public interface IUserPasswordHandler
    {
        ResponseCode CheckUserPasswordValid(IBaseAdlUser user, string newPassword);
    }
}
