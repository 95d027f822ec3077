/*
 * Builds the iPhone push payload object that Json.NET serializes, with the Apple section written
 * under the "aps" key. FromInputMessage chooses between two shapes. When the request carries no
 * usable message, it returns a silent payload whose only field is content-available set to 1.
 * Otherwise it delegates to PushNotificationIphoneMessageApns.FromInputMessage to build the alert
 * section. An Apns value of null is left out of the JSON entirely.
 */
using Newtonsoft.Json;
using WeR.Infrastructure.Interfaces.Notification;


namespace BL.Notifications.Push
{
    /// <summary>
    /// sample(http://stackoverflow.com/questions/16608011/ios-push-notification-json-sample):
    /// {"aps":{"alert":{"body":"notice","action-loc-key":"Show","loc-args":[ ],"loc-key":null},"badge":0,"sound":"default"},"newsId":13}
    /// {"aps":{"content-available": 1},"newsId":13}
    /// </summary>
    class PushNotificationIphoneMessage
    {
        private PushNotificationIphoneMessageApns mApns = null;
        /// <summary>
        /// Because of NullValueHandling.Ignore, an instance whose Apns is null serializes without
        /// an "aps" key rather than writing "aps":null.
        /// </summary>
        [JsonProperty("aps", NullValueHandling = NullValueHandling.Ignore)]
        public PushNotificationIphoneMessageApns Apns
        {
            get
            {
                return this.mApns;
            }
            set
            {
                this.mApns = value;
            }
        }
        /// <summary>
        /// {"aps":{"content-available": 1},
        /// </summary>
        /// <returns></returns>
        internal static PushNotificationIphoneMessage CreateSilent()
        {
            //Silent:
            //{"aps":{"content-available": 1},"<custom key>":"<custom value>"}
            return new PushNotificationIphoneMessage()
            {
                Apns = new PushNotificationIphoneMessageApns()
                {
                    ContentAvailable = 1
                }
            };
        }
        /// <summary>
        /// The inputParameters argument must not be null, because its Message is read straight away
        /// without a check.
        /// </summary>
        internal static PushNotificationIphoneMessage FromInputMessage(IPushNotificationInputParameters inputParameters)
        {
            // ClassHasValue decides the branch: when it reports that the message has no value, the
            // silent payload is returned and the message is never passed to the Apns builder.
            if (!NotificationValuesExt.ClassHasValue(inputParameters.Message))
            {
                //1. 请求输入的message对象是空，表示静默消息
                return CreateSilent();
            }
            //2. 请求输入的message对象有效
            return new PushNotificationIphoneMessage()
            {
                Apns = PushNotificationIphoneMessageApns.FromInputMessage(inputParameters.Message)
            };
        }
    }
}
