/*
 * Turns a push input message into the Android notification payload as a JSON object.
 * FromInputMessage copies body, title, icon and sound only when each has a value, plus any extra
 * key/value pairs. ToJsonObject then serializes the named fields and writes the extra pairs as
 * top-level keys beside them.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.Notification;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace BL.Notifications.Push
{
    /// <summary>
    /// Non sistemi i valori devono essere inseriti in una chiave “data.notification” e non tutti come nel formato precedente. 
    /// </summary>
    internal class PushNotificationAndroidMessageDataNotification
    {
        // {
        //    "body":"pippoBody",
        //    "title":"pippoTitle",
        //    "icon":"pippoIcon",
        //    "sound":"pippoSound",
        //    "chiave extra1" : "allora voglio vedere cosa succede",
        //    "chiave extra2" : "allora voglio vedere cosa succede",
        //}

        public PushNotificationAndroidMessageDataNotification() 
        {

            // Starting every field at null lets NullValueHandling.Ignore leave unset fields out of
            // the JSON.
            this.Body = null;
            this.Title = null;
            this.Icon = null;
            this.Sound = null;
        }

        [JsonProperty(PropertyName = "body", NullValueHandling = NullValueHandling.Ignore)]
        public string? Body { get; set; }

        [JsonProperty(PropertyName = "title", NullValueHandling = NullValueHandling.Ignore)]
        public string? Title { get; set; }

        [JsonProperty(PropertyName = "icon", NullValueHandling = NullValueHandling.Ignore)]
        public string? Icon { get; set; }

        [JsonProperty(PropertyName = "sound", NullValueHandling = NullValueHandling.Ignore)]
        public string? Sound { get; set; }

        /// <summary>
        /// Kept out of normal serialization; ToJsonObject merges these entries as flat keys instead
        /// of writing a nested dictionary.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, string>? IrregularBodyValues { get; set; }


        public static PushNotificationAndroidMessageDataNotification FromInputMessage(IPushNotificationInputMessage inputMessage)
        {
            // Returns null when ClassHasValue reports false, so callers must handle a null result.
            if (!inputMessage.ClassHasValue())
            {
                return null;
            }

            var message = new PushNotificationAndroidMessageDataNotification();

            if (inputMessage.Boby.FieldHasValue())
            {
                message.Body = inputMessage.Boby;
            }

            if (inputMessage.Title.FieldHasValue())
            {
                message.Title = inputMessage.Title;
            }

            if (inputMessage.Icon.FieldHasValue())
            {
                message.Icon = inputMessage.Icon;
            }

            if (inputMessage.SoundFile.FieldHasValue())
            {
                message.Sound = inputMessage.SoundFile;
            }

            // An empty dictionary is treated like null and leaves the property null, so no extra
            // keys are written.
            if (inputMessage.IrregularBodyValues != null &&
                inputMessage.IrregularBodyValues.Any())
            {
                message.IrregularBodyValues = inputMessage.IrregularBodyValues;
            }

            return message;
        }

        public JObject ToJsonObject()
        {
            // FromObject uses the JsonProperty names and omits null fields, so an unset Body
            // yields no "body" key.
            var result = JObject.FromObject(this);

            if (IrregularBodyValues != null &&
                IrregularBodyValues.Any())
            {
                foreach (var item in IrregularBodyValues)
                {
                    // The indexer overwrites existing keys: Title "A" plus an extra pair
                    // {"title":"B"} produces "title":"B".
                    result[item.Key] = item.Value;
                }
            }

            return result;
        }
    }
}
