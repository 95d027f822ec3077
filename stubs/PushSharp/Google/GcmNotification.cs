// Stand-in for PushSharp (not served): an FCM message, in FCM's JSON shape.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace PushSharp.Google
{
    /// <summary>
    /// This stub has only recipients, priority, notification and data, while PushSharp's class also
    /// has fields such as time_to_live and collapse_key.
    /// </summary>
    public class GcmNotification
    {
        [JsonProperty("to", NullValueHandling = NullValueHandling.Ignore)]
        public string To { get; set; }

        [JsonProperty("registration_ids", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> RegistrationIds { get; set; }

        [JsonProperty("priority", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter), true)]
        public GcmNotificationPriority? Priority { get; set; }

        [JsonProperty("notification", NullValueHandling = NullValueHandling.Ignore)]
        public JObject Notification { get; set; }

        [JsonProperty("data", NullValueHandling = NullValueHandling.Ignore)]
        public JObject Data { get; set; }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
