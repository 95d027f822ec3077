// Types of BL.Users.User that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Account;
using WeR.Infrastructure.Interfaces.Settings.Adl;
using WeR.Infrastructure.Interfaces.Users;

namespace BL.Users.User
{
    /// <summary>
    /// Plain settable values with no checks. TimeZoneId and TimeZoneOffset are set separately, so
    /// nothing recomputes the offset when the zone changes.
    /// </summary>
    public class AccountUser : IAccountUser
    {
        public int Id { get; set; }
        public string CellPhone { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// A plain string; nothing in this class hashes it, so what it holds depends on whoever
        /// sets it.
        /// </summary>
        public string Password { get; set; }
        public string ResidentCode { get; set; }
        public int TimeZoneId { get; set; }
        public int TimeZoneOffset { get; set; }
        /// <summary>
        /// Both reference-typed settings are null until assigned.
        /// </summary>
        public IDefaultEmergencyCallSettings DefaultEmergencyCallSettings { get; set; }
        public IAlertPreferences AlertPreferences { get; set; }
    }

    public class AccountUserAlert : IAccountUserAlert
    {
    }

    /// <summary>
    /// Has only VendorId, like UserFilter below, yet the two are distinct types behind separate
    /// interfaces, and neither validates VendorId.
    /// </summary>
    public class DeleteUserFilter : IDeleteUserFilter
    {
        public int VendorId { get; set; }
    }

    public class UserFilter : IUserFilter
    {
        public int VendorId { get; set; }
    }

    public class UserItemsFilter : IUserItemsFilter
    {
    }

    public class UserNotification : IUserNotification
    {
    }

    public class VendorConfigurationUsersLimitation : IVendorConfigurationUsersLimitation
    {
    }

    public class VendorConfigurationUsersLimitationItem : IVendorConfigurationUsersLimitationItem
    {
    }
}
