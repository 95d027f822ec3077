/*
 * Builds the JSON payload for an Android push from input parameters. FromInputMessage sends either
 * a single "to" recipient or a "registration_ids" array, then adds the notification and data
 * sections only when ClassHasValue finds content in the input message. ToJsonObject serializes the
 * result and leaves out every null property.
 */
using WeR.Infrastructure.Interfaces.Notification;
using Newtonsoft.Json;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace BL.Notifications.Push {
    static class NotificationValuesExt {
        /// <summary>
        /// A null message counts as empty; otherwise any non-blank Boby, Title or Icon, or at least
        /// one irregular body value, makes it true.
        /// </summary>
        internal static bool ClassHasValue( this IPushNotificationInputMessage inputMessage ) {
            if ( inputMessage == null ) {
                return false;
            }

            return inputMessage.Boby.FieldHasValue() || inputMessage.Title.FieldHasValue() || inputMessage.Icon.FieldHasValue() || ( inputMessage.IrregularBodyValues != null && inputMessage.IrregularBodyValues.Any() );
        }


        internal static bool FieldHasValue( this string fieldValue ) {
            return !string.IsNullOrWhiteSpace( fieldValue );
        }
    }


    class PushNotificationAndroidMessage {
        public PushNotificationAndroidMessage() {
            // Left null so that, with NullValueHandling.Ignore, a message without content
            // serializes with neither a "notification" nor a "data" key.
            Notification = null;
            Data = null;
        }

        [JsonProperty( "to", NullValueHandling = NullValueHandling.Ignore )]
        public string Recipient { get; set; }

        [JsonProperty( "registration_ids", NullValueHandling = NullValueHandling.Ignore )]
        public string[] Recipients { get; set; }

        [JsonProperty( "notification", NullValueHandling = NullValueHandling.Ignore )]
        public PushNotificationAndroidMessageDataNotification Notification { get; set; }

        [JsonProperty( "data", NullValueHandling = NullValueHandling.Ignore )]
        public PushNotificationAndroidMessageData Data { get; set; }

        public static PushNotificationAndroidMessage FromInputMessage(IPushNotificationInputParameters inputParameters) {
            var HasMultipleRecipients = inputParameters.PushData.HasMultipleRecipients();

            var message = new PushNotificationAndroidMessage();

            if ( HasMultipleRecipients ) {
                message.Recipients = inputParameters.PushData.Recipients.ToArray();
            }
            else { 
                // With a single recipient only the first entry is sent; an empty Recipients
                // sequence makes First() throw.
                message.Recipient = inputParameters.PushData.Recipients.First();
            }

             // Both sections are built from the same input message, or neither is.
             if ( inputParameters.Message.ClassHasValue() ) { 
                 message.Notification = PushNotificationAndroidMessageDataNotification.FromInputMessage( inputParameters.Message );

                 message.Data = PushNotificationAndroidMessageData.FromInputMessage( inputParameters.Message );
             } 

            return message;
        }

        public JObject ToJsonObject() {
            return JObject.FromObject(this);
        }
    }
}
