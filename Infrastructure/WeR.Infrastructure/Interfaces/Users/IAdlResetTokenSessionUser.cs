namespace WeR.Infrastructure.Interfaces.Users
{
    /// <summary>
    /// The session of a user who signed in with a reset-password token.
    /// </summary>
    public interface IAdlResetTokenSessionUser
    {
        int UserId { get; set; }
        AdlUserRolesEnum Role { get; set; }
        int VendorId { get; set; }
        DateTime IssueTime { get; set; }
        string ResetToken { get; set; }
    }
}
