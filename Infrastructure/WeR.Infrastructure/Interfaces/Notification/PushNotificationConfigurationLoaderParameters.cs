using WeR.Infrastructure.Entites;

namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// Which push configuration to load.
    /// </summary>
    public class PushNotificationConfigurationLoaderParameters
    {
        public PushTypes PushType { get; set; }
        public string ApplicationId { get; set; }
    }
}
