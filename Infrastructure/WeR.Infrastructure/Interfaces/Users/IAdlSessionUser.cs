using System;

namespace WeR.Infrastructure.Interfaces.Users
{
    /// <summary>
    /// The user of a session.
    /// </summary>
    public interface IAdlSessionUser
    {
        int UserId { get; set; }
        DateTime IssueTime { get; set; }
        string UserToken { get; set; }
    }
}
