// Stand-in for PushSharp (not served): sends APNS notifications. A notification needs a hexadecimal device token
// (a listed expired token is refused as InvalidToken) and a JSON payload of at most 4096 bytes. Accepted ones go,
// one JSON line each, to the outbox's apns.jsonl.
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using PushSharp.Core;

namespace PushSharp.Apple
{
    public class ApnsServiceBroker : ServiceBroker<ApnsNotification>
    {
        private const int MaxPayloadBytes = 4096;

        public ApnsServiceBroker(ApnsConfiguration configuration)
        {
            Configuration = configuration;
        }

        public ApnsConfiguration Configuration { get; }

        protected override void Deliver(ApnsNotification notification)
        {
            if (string.IsNullOrWhiteSpace(notification.DeviceToken))
            {
                throw new ApnsNotificationException(ApnsNotificationErrorStatusCode.MissingDeviceToken, notification);
            }
            if (!notification.DeviceToken.All(Uri.IsHexDigit) || PushOutbox.ExpiredTokens().Contains(notification.DeviceToken))
            {
                throw new ApnsNotificationException(ApnsNotificationErrorStatusCode.InvalidToken, notification);
            }
            if (notification.Payload == null)
            {
                throw new ApnsNotificationException(ApnsNotificationErrorStatusCode.MissingPayload, notification);
            }
            var payload = notification.Payload.ToString(Newtonsoft.Json.Formatting.None);
            if (Encoding.UTF8.GetByteCount(payload) > MaxPayloadBytes)
            {
                throw new ApnsNotificationException(ApnsNotificationErrorStatusCode.InvalidPayloadSize, notification);
            }

            PushOutbox.Write("apns", new JObject
            {
                ["environment"] = Configuration.ServerEnvironment.ToString(),
                ["token"] = notification.DeviceToken,
                ["payload"] = notification.Payload
            });
        }
    }
}
