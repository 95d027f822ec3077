/*
 * Base of IResidentAdlUser and INonResidentAdlUser, and, through the latter, of the caregiver and
 * administrator users.
 */
namespace WeR.Infrastructure.Interfaces.Users
{
    /// <summary>
    /// A user of an ADL account.
    /// </summary>
    public interface IBaseAdlUser
    {
        int UserId { get; set; }
        string UserName { get; set; }
        string FirstName { get; set; }
        string Email { get; set; }
        /// <summary>
        /// Get-only, unlike the other members, so a role cannot be set through this interface.
        /// </summary>
        AdlUserRolesEnum Role { get; }
        int LanguageId { get; set; }
        int VendorId { get; set; }
        bool IsReadOnly { get; set; }
    }
}
