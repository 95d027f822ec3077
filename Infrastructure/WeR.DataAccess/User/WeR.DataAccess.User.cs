// Types of WeR.DataAccess.User that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Users;

namespace WeR.DataAccess.User
{
    public class Order : IOrder
    {
    }

    public class UserManagementDataAccess : IUserManagementDataAccess
    {
    }

    public class UserStorageDataAccess : IUserStorageDataManager
    {
    }
}
