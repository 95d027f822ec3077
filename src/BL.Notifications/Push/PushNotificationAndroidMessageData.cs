using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.Notification;

namespace BL.Notifications.Push
{
    /// <summary>
    /// Appendice 02 - Retro-compatibilita' 
    /// Android.SmallIcon.Icon=pippoIcon
    /// Android.Sound=pippoSound
    /// Non sistemi i valori devono essere inseriti in una chiave  “data.notification” e non tutti come nel formato precedente. 
    /// </summary>
    internal class PushNotificationAndroidMessageData : Dictionary<string, string>
    {
        public PushNotificationAndroidMessageData() { }

        /// <summary>
        /// Returns null when the message has no visible content or no DataValues. An empty
        /// DataValues gives an empty dictionary.
        /// </summary>
        public static PushNotificationAndroidMessageData FromInputMessage(IPushNotificationInputMessage inputMessage)
        {
            if (!inputMessage.ClassHasValue() || inputMessage.DataValues == null)
            {
                return null;
            }

            var data = new PushNotificationAndroidMessageData();
            foreach (var item in inputMessage.DataValues)
            {
                // The source is itself a dictionary, so Add never meets a duplicate key here.
                data.Add(item.Key, item.Value);
            }

            return data;
        }
    }
}
