/*
 * Identifies a push notification sender by its push type and application id, with value equality:
 * two identifiers are equal, and hash alike, when both fields match.
 */
using System;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Interfaces.Notification;

namespace BL.Notifications.Push
{
    public class PushNotificationSenderIdentifier : IPushNotificationSenderIdentifier
    {
        public PushTypes PushType { get; set; }

        public string ApplicationId { get; set; }

        #region Equatable Implementation

        /// <summary>
        /// Equal only when both the push type and the application id match; the id uses ordinal,
        /// case-sensitive string comparison, and two null ids count as equal.
        /// </summary>
        private
            bool Equals(
                IPushNotificationSenderIdentifier other)
        {
            if (other == null)
                return false;

            if (PushType == other.PushType)
            {
                return ApplicationId == other.ApplicationId;
            }

            return false;
        }

        public override
            bool Equals(
                object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // An object that does not implement the interface becomes null through the as cast, so
            // the result is false.
            return Equals(obj as IPushNotificationSenderIdentifier);

        }

        public override
            int GetHashCode()
        {
            // Overflow from multiplying by 397 wraps instead of throwing, and a null application
            // id adds 0 to the hash.
            unchecked
            {
                int hash = PushType.GetHashCode();
                hash = hash * 397 ^ (ApplicationId != null ? ApplicationId.GetHashCode() : 0);

                return hash;
            }
        }

        public override
            string ToString()
        {
            return String.Format("PushType: {0}, ApplicationId:{1}", PushType, ApplicationId);
        }

        #endregion
    }
}
