namespace WeR.Infrastructure.Exceptions
{
    /// <summary>
    /// A device could not be registered.
    /// </summary>
    public class DeviceRegistrationException : BaseServerException
    {
        /// <summary>
        /// Only a message is kept; no inner exception is passed on.
        /// </summary>
        public DeviceRegistrationException(string message) : base(message)
        {
        }
    }
}
