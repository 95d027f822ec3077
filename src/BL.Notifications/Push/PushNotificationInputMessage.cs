/*
 * Holds the parts of one push notification message (body, title, icon, sound file, two string
 * dictionaries and a priority) behind get/set properties that implement
 * IPushNotificationInputMessage. Setters store values as given, with no checks; dictionaries are
 * kept by reference, so later changes by the caller show through. The constructor sets Priority to
 * Normal, and every other field starts null. ToString renders all properties as labelled lines.
 */
using PostSharp.Aspects;

namespace BL.Notifications.Push
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using WeR.Infrastructure.Interfaces.Notification;

    public class PushNotificationInputMessage : IPushNotificationInputMessage
    {
        private string body;
        private string title;
        private string icon;
        private string soundFile;
        private Dictionary<string, string> irregularBodyValues;
        private Dictionary<string, string> dataValues;

        private PushNotificationInputMessagePriority priority;

        /// <summary>
        /// Priority is set to Normal here rather than left at the enum's default value; strings and
        /// dictionaries remain null until assigned.
        /// </summary>
        public PushNotificationInputMessage()
        {
            Priority = PushNotificationInputMessagePriority.Normal;
        }

        public string Boby
        {
            get
            {
                return body;
            }
            set
            {
                body = value;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        public string Icon
        {
            get
            {
                return icon;
            }
            set
            {
                icon = value;
            }
        }

        public string SoundFile
        {
            get
            {
                return soundFile;
            }
            set
            {
                soundFile = value;
            }
        }

        public Dictionary<string, string> IrregularBodyValues
        {
            get
            {
                return irregularBodyValues;
            }
            set
            {
                irregularBodyValues = value;
            }
        }

        public Dictionary<string, string> DataValues
        {
            get
            {
                return dataValues;
            }
            set
            {
                dataValues = value;
            }
        }

        public PushNotificationInputMessagePriority Priority
        {
            get
            {
                return priority;
            }
            set
            {
                priority = value;
            }
        }

        /// <summary>
        /// Writes one line per property in a fixed order, using the same labels as the property
        /// names; null strings print as empty text after the label.
        /// </summary>
        public override string ToString()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Format("Boby: {0}", Boby));
                sb.AppendLine(string.Format("Title: {0}", Title));
                sb.AppendLine(string.Format("Icon: {0}", Icon));
                sb.AppendLine(string.Format("SoundFile: {0}", SoundFile));
                // A null dictionary prints as nothing after the label; otherwise entries become
                // key=value joined by semicolons in enumeration order, so {a:1, b:2} gives
                // "a=1;b=2".
                sb.AppendLine(string.Format("IrregularBodyValues: {0}", IrregularBodyValues == null ? string.Empty : string.Join(";", IrregularBodyValues.Select(x => x.Key + "=" + x.Value))));
                sb.AppendLine(string.Format("DataValues: {0}", DataValues == null ? string.Empty : string.Join(";", DataValues.Select(x => x.Key + "=" + x.Value))));
                sb.AppendLine(string.Format("Priority: {0}", Priority));
                return sb.ToString();
            }
            catch
            {
            }

            // Reached only if formatting throws; the exception is discarded and an empty string is
            // returned instead of partial text.
            return string.Empty;
        }
    }
}
