// Types of WeR.Infrastructure.Interfaces.Users that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Users
{
    /// <summary>
    /// Declares no members, as do the six interfaces after it, so a value of any of these types
    /// exposes only object's members.
    /// </summary>
    public interface IAccountUserAlert
    {
    }

    public interface IUserItemsFilter
    {
    }

    public interface IUserManagementDataAccess
    {
    }

    public interface IUserNotification
    {
    }

    public interface IUserStorageDataManager
    {
    }

    public interface IVendorConfigurationUsersLimitation
    {
    }

    /// <summary>
    /// Extends nothing, so it has no type link to IVendorConfigurationUsersLimitation.
    /// </summary>
    public interface IVendorConfigurationUsersLimitationItem
    {
    }
}
