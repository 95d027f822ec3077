namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// The application and device that a mobile application registers for push notifications from.
    /// </summary>
    public class PushNotificationBaseDataDto
    {
        public string ApplicationType { get; set; }
        public string DeviceIdentifier { get; set; }
    }
}
