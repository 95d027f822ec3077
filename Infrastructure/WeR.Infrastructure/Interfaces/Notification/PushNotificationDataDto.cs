using WeR.Infrastructure.Entites;

namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// The push token a mobile application registers.
    /// </summary>
    public class PushNotificationDataDto : PushNotificationBaseDataDto
    {
        public PushTypes PushType { get; set; }
        public string PushToken { get; set; }
    }
}
