namespace WeR.Infrastructure.Exceptions
{
    /// <summary>
    /// A request its user may not make.
    /// </summary>
    public class AuthorizationException : BaseServerException
    {
        public AuthorizationException(string message) : base(message)
        {
        }
    }
}
