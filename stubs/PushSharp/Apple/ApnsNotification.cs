// Stand-in for PushSharp (not served): an APNS notification: a device token and its JSON payload.
using Newtonsoft.Json.Linq;

namespace PushSharp.Apple
{
    public class ApnsNotification
    {
        public ApnsNotification(string deviceToken)
        {
            DeviceToken = deviceToken;
        }

        public string DeviceToken { get; set; }
        public JObject Payload { get; set; }

        public override string ToString()
        {
            return $"{DeviceToken}: {Payload?.ToString(Newtonsoft.Json.Formatting.None)}";
        }
    }
}
