/*
 * Plain serializable record of a user id, role, vendor id, issue time and reset token, exposed
 * through its interface.
 */
using System;
using WeR.Infrastructure.Interfaces.Users;

namespace BL.Users.User;

[Serializable]
public class AdlResetTokenSessionUser : IAdlResetTokenSessionUser
{
    public int UserId { get; set; }
    public AdlUserRolesEnum Role { get; set; }
    public int VendorId { get; set; }
    public DateTime IssueTime { get; set; }
    public string ResetToken { get; set; }
}
