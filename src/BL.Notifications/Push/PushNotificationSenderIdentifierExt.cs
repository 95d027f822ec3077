/*
 * Builds the loader parameters a sender is initialized with, copying only the identifier's push
 * type and application id into a new object.
 */
using WeR.Infrastructure.Interfaces.Notification;

namespace BL.Notifications.Push
{
    public static class PushNotificationSenderIdentifierExt
    {
        public static PushNotificationConfigurationLoaderParameters ToLoaderParameters(this IPushNotificationSenderIdentifier senderIdentifier)
        {
            return new PushNotificationConfigurationLoaderParameters()
            {
                PushType = senderIdentifier.PushType,
                ApplicationId = senderIdentifier.ApplicationId
            };
        }
    }
}
