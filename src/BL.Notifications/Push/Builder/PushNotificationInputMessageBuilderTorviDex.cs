/*
 * Fills push messages for the TorviDex key by handing each input to an event handler chosen by the
 * shared builder event factory. The handler writes the message data from the input and the
 * localized resource value. If no handler accepts the input, only an error naming the event type
 * is logged.
 */
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Entites.Resources;
using WeR.Infrastructure.Interfaces.Notification;

namespace BL.Notifications.Push.Builder
{
    public class PushNotificationInputMessageBuilderTorviDex : PushNotificationInputMessageBuilderBase
    {
        /// <summary>
        /// Public, static and not readonly, so GetAdditionalKey returns whatever this field holds
        /// when it is called.
        /// </summary>
        public static string AdditionalKeyValue = "TorviDex";

        protected override void FillMessageData(IPushNotificationInputMessage message, PushNotificationInputMessageBuilderInput input, ResourceLocalizedValueDto resourceValueDto)
        {
            IPushNotificationInputMessageBuilderEvent? actionEvent = GetMessageBuilderEventInstance(input);
            // Null when no resolved handler accepts the input, so the message is left unfilled.
            if (actionEvent != null)
            {
                actionEvent.FillMessageData(message, input,resourceValueDto);


            }
            else
            {
                Logger.ErrorWithoutException("FillMessageData", $"Push message builder not found in: '{typeof(PushNotificationInputMessageBuilderTorviDex).Name}' for event: {input.EventType}");
            }

        }

        private IPushNotificationInputMessageBuilderEvent GetMessageBuilderEventInstance(PushNotificationInputMessageBuilderInput input)
        {
            IPushNotificationInputMessageBuilderEvent? actionEvent = null;
            //gets action instance
            actionEvent = BuilderEventFactory.GetMessageBuilderEvent(input);

            return actionEvent;
        }

        protected override string GetAdditionalKey()
        {
            return AdditionalKeyValue;

        }

        protected override PushTypes? GetPushType()
        {
            return null;
        }
    }


}
