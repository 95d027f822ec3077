namespace WeR.Infrastructure.Entites.User
{
    /// <summary>
    /// The terms and conditions a user accepted.
    /// </summary>
    public class UserTermsAndConditionsData
    {
    }
}
