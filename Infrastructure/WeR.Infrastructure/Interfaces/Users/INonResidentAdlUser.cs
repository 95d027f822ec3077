namespace WeR.Infrastructure.Interfaces.Users
{
    /// <summary>
    /// A user who is not a resident: signs in with a password.
    /// </summary>
    public interface INonResidentAdlUser : IBaseAdlUser
    {
        string Password { get; set; }
        UserPasswordExpiredStateEnum PasswordExpiredState { get; set; }
        string HomePhone { get; set; }
    }
}
