/*
 * A list of user answers that also carries its OrderBy choice.
 */
using WeR.Infrastructure.Enums.User;

namespace WeR.Infrastructure.Interfaces.Users
{
    public interface IGetUserResponseList : IList<IGetUserResponse>
    {
        GetUserOrderByEnum OrderBy { get; set; }
    }
}
