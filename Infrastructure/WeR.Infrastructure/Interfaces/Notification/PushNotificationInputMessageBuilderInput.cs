using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Device;

namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// What a push message is built from: the alert and the user it goes to.
    /// </summary>
    public class PushNotificationInputMessageBuilderInput
    {
        public IMobileApplicationPushDataWithUserData UserPushData { get; set; }
        public EHCP_EVENT EventType { get; set; }
        public string MessageBodyFromSms { get; set; }
        public int AlertIdDb { get; set; }
        public IAlertMsg AlertMsg { get; set; }
        public string DeviceLabel { get; set; }
    }
}
