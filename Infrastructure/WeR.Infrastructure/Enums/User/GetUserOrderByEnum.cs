namespace WeR.Infrastructure.Enums.User
{
    /// <summary>
    /// The order of a list of users.
    /// </summary>
    public enum GetUserOrderByEnum
    {
    }
}
