namespace WeR.Infrastructure.Exceptions
{
    /// <summary>
    /// A device could not be registered.
    /// </summary>
    public class DeviceRegistrationException : BaseServerException
    {
        public DeviceRegistrationException(string message) : base(message)
        {
        }

        public new string AdditionalDetails
        {
            get { return base.AdditionalDetails; }
            set { base.AdditionalDetails = value; }
        }
    }
}
