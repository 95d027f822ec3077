/*
 * Holds the settings for sending push notifications as read-write string properties, each backed
 * by its own private field with no validation. It renders them as multi-line text in which the
 * server key and certificate password are masked. Properties may be set in any order, and ToString
 * reads whatever values are current.
 */
using PostSharp.Aspects;
using System;
using System.Text;
using WeR.Infrastructure.Interfaces.Notification.Push;

namespace BL.Notifications
{
    public class PushNotificationConfiguration : IPushNotificationConfiguration
    {
        
        private string _name;
        private string _url;
        private string _soundFile;
        private string _applicationId;
        private string _serverKey;
        private string _alertButtonText;
        private string _alertBadge;
        private string _path;
        private string _certificatePassword;

        #region publicMethods

        /// <summary>
        /// Each property stores and returns its value unchanged, so null or empty strings pass
        /// straight through.
        /// </summary>
        public string Name { get => _name; set => _name = value; }
        public string Url { get => _url; set => _url = value; }
        public string SoundFile { get => _soundFile; set => _soundFile = value; }
        public string ApplicationId { get => _applicationId; set => _applicationId = value; }
        public string ServerKey { get => _serverKey; set => _serverKey = value; }
        public string AlertButtonText { get => _alertButtonText; set => _alertButtonText = value; }
        public string AlertBadge { get => _alertBadge; set => _alertBadge = value; }
        public string Path { get => _path; set => _path = value; }
        public string CertificatePassword { get => _certificatePassword; set => _certificatePassword = value; }

        public override string ToString()
        {
            // Builds one "Label: value" line per setting in a fixed order, each ended by
            // AppendLine's newline. A null value prints as nothing after the colon.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($"Name: {Name}");
            sb.AppendLine($"Url: {Url}");
            sb.AppendLine($"SoundFile: {SoundFile}");
            sb.AppendLine($"ApplicationId: {ApplicationId}");
            // A null or empty key prints nothing and any other key prints three asterisks, so
            // neither its content nor its length appears. For example, "abc" gives "ServerKey:
            // ***".
            sb.AppendLine($"ServerKey: {(string.IsNullOrEmpty(ServerKey) ? string.Empty : "***")}");
            sb.AppendLine($"AlertButtonText: {AlertButtonText}");
            sb.AppendLine($"AlertBadge: {AlertBadge}");
            sb.AppendLine($"Path: {Path}");
            // Uses the same masking rule as the server key.
            sb.AppendLine($"CertificatePassword: {(string.IsNullOrEmpty(CertificatePassword) ? string.Empty : "***")}");
            return sb.ToString();
        }
        #endregion
    }
}
