namespace WeR.Infrastructure.Interfaces.Users
{
    /// <summary>
    /// The state of a user's password.
    /// </summary>
    public enum UserPasswordExpiredStateEnum
    {
        Ok,
        Active,
        ChangedByAnotherUser
    }
}
