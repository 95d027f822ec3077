// Stand-in for PushSharp (not served): sends FCM messages. A message needs a server key, and a recipient ("to" or
// "registration_ids") made of non-blank tokens without white space; a token listed as expired fails with
// DeviceSubscriptionExpiredException. Accepted messages go, one JSON line each, to the outbox's fcm.jsonl.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using PushSharp.Core;

namespace PushSharp.Google
{
    public class GcmServiceBroker : ServiceBroker<GcmNotification>
    {
        public GcmServiceBroker(GcmConfiguration configuration)
        {
            Configuration = configuration;
        }

        public GcmConfiguration Configuration { get; }

        protected override void Deliver(GcmNotification notification)
        {
            if (string.IsNullOrWhiteSpace(Configuration.SenderAuthToken))
            {
                throw new GcmNotificationException(notification, "Unauthorized: no server key");
            }

            var tokens = new List<string>();
            if (notification.To != null)
            {
                tokens.Add(notification.To);
            }
            if (notification.RegistrationIds != null)
            {
                tokens.AddRange(notification.RegistrationIds);
            }
            if (tokens.Count == 0)
            {
                throw new GcmNotificationException(notification, "MissingRegistration");
            }
            if (tokens.Any(o => string.IsNullOrWhiteSpace(o) || o.Any(char.IsWhiteSpace)))
            {
                throw new GcmNotificationException(notification, "InvalidRegistration");
            }
            var expiredTokens = PushOutbox.ExpiredTokens();
            var expired = tokens.FirstOrDefault(expiredTokens.Contains);
            if (expired != null)
            {
                throw new DeviceSubscriptionExpiredException(notification) { OldSubscriptionId = expired };
            }

            var line = JObject.FromObject(notification);
            line["url"] = Configuration.GcmUrl;
            PushOutbox.Write("fcm", line);
        }
    }
}
