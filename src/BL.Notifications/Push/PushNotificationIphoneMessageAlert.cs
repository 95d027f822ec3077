/*
 * Maps a push input message to the alert part of an iPhone payload, with an optional title and
 * body. Both stay null unless the input supplies them, and their JSON attributes omit null values,
 * so the serialized object carries only the keys that were filled.
 */
using WeR.Infrastructure.Interfaces.Notification;
using Newtonsoft.Json;

namespace BL.Notifications.Push
{
    #nullable enable
    internal class PushNotificationIphoneMessageAlert
    {
        #region Constructor
        public PushNotificationIphoneMessageAlert()
        {
            // Null here keeps both keys out of the JSON until FromInputMessage sets them.
            this.Title = null;
            this.Body = null;
        }
        #endregion
        #region Properties
        [JsonProperty("title", NullValueHandling = NullValueHandling.Ignore)]
        public string? Title { get; set; }

        [JsonProperty("body", NullValueHandling = NullValueHandling.Ignore)]
        public string? Body { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// Returns null when ClassHasValue is false for the input; otherwise returns an instance,
        /// which serializes as an empty object if neither field passes FieldHasValue.
        /// </summary>
        internal static PushNotificationIphoneMessageAlert? FromInputMessage(IPushNotificationInputMessage inputMessage)
        {
            if (inputMessage.ClassHasValue() == false)
            {
                return null;
            }

            // create to instance PushNotificationIphoneMessage
            PushNotificationIphoneMessageAlert pushNotificationIphoneMessageAlert = new PushNotificationIphoneMessageAlert();

            // Add title
            if (inputMessage.Title.FieldHasValue())
            {
                pushNotificationIphoneMessageAlert.Title = inputMessage.Title;
            }
            // Add boby
            if (inputMessage.Boby.FieldHasValue())
            {
                pushNotificationIphoneMessageAlert.Body = inputMessage.Boby;
            }

            return pushNotificationIphoneMessageAlert;
        }
        #endregion
    }
}
