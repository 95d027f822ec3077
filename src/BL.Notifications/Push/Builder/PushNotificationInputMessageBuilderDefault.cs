/*
 * Default push message builder that copies the SMS body text from the input straight into the
 * message Boby. It gives the base builder an empty additional key and a null push type. The
 * localized resource value is not used.
 */
using PostSharp.Patterns.Diagnostics;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Entites.Resources;
using WeR.Infrastructure.Interfaces.Notification;
using BL.Notifications.Push.Builder.Base;

namespace BL.Notifications.Push.Builder
{
    public class PushNotificationInputMessageBuilderDefault : PushNotificationInputMessageBuilderBase
    {
        [Log]
        protected override void FillMessageData(IPushNotificationInputMessage message,
            PushNotificationInputMessageBuilderInput input, ResourceLocalizedValueDto resourceValueDto)
        {
            // Only input.MessageBodyFromSms is written here, so Title and IrregularBodyValues keep
            // whatever values they already held.
            message.Boby = input.MessageBodyFromSms;
        }

        [Log]
        protected override string GetAdditionalKey()
        {
            return string.Empty;
        }

        [Log]
        protected override PushTypes? GetPushType()
        {
            return null;
        }
    }
}
