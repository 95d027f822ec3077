/*
 * Builds the object holding the alert, badge, sound and content-available keys of an iPhone push
 * payload, with each key dropped from the JSON while null. FromInputMessage fills only the alert,
 * through PushNotificationIphoneMessageAlert.FromInputMessage, so badge, sound and
 * content-available stay absent unless set on the returned object.
 */
using WeR.Infrastructure.Interfaces.Notification;
using Newtonsoft.Json;
using BL.Notifications;

namespace BL.Notifications.Push
{
    #nullable enable
    internal class PushNotificationIphoneMessageApns
    {
        #region Constructor
        public PushNotificationIphoneMessageApns()
        {
            this.Alert = null;
            this.Badge = null;
            this.Sound = null;
            this.ContentAvailable = null;
        }
        #endregion
        #region Properties
        [JsonProperty("alert", NullValueHandling = NullValueHandling.Ignore)]
        public PushNotificationIphoneMessageAlert? Alert { get; set; }

        [JsonProperty("badge", NullValueHandling = NullValueHandling.Ignore)]
        public int? Badge { get; set; }

        [JsonProperty("sound", NullValueHandling = NullValueHandling.Ignore)]
        public string? Sound { get; set; }

        /// <summary>
        /// The JSON key is the hyphenated content-available, unlike the property name.
        /// </summary>
        [JsonProperty("content-available", NullValueHandling = NullValueHandling.Ignore)]
        public int? ContentAvailable { get; set; }
        #endregion
        #region Methods
        internal static PushNotificationIphoneMessageApns? FromInputMessage(IPushNotificationInputMessage inputMessage)
        {
            if (inputMessage.ClassHasValue() == false)
            {
                return null;
            }

            // create to instance PushNotificationIphoneMessage
            PushNotificationIphoneMessageApns pushNotificationIphoneMessageApns = new PushNotificationIphoneMessageApns();

            // Add alert
            pushNotificationIphoneMessageApns.Alert = PushNotificationIphoneMessageAlert.FromInputMessage(inputMessage);

            return pushNotificationIphoneMessageApns;
        }
        #endregion
    }
}
