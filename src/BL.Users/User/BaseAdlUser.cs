using WeR.Infrastructure.Interfaces.Users;

namespace BL.Users.User
{
    /// <summary>
    /// What every user of an ADL account has; the kind of user gives its role.
    /// </summary>
    public abstract class BaseAdlUser : IBaseAdlUser
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string Email { get; set; }
        public int LanguageId { get; set; }
        public int VendorId { get; set; }
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Each concrete user type fixes its role. For example, CareGiverAdlUser always returns
        /// CareGiver.
        /// </summary>
        public abstract AdlUserRolesEnum Role { get; }
    }
}
