/*
 * Builds push messages for one event code and one vendor. CanHandle accepts input only when its
 * event type equals the subclass's code and its vendor external id matches AdditionalKeyValue.
 * FillMessageData then sets priority, sound and body from the localized resource before calling
 * the subclass hook.
 */
using System;
using WeR.Infrastructure.AOP.PostSharp;
using WeR.Infrastructure.Entites.Resources;
using WeR.Infrastructure.Interfaces.Notification;

namespace BL.Notifications.Push.Builder
{
    [PushNotificationInputMessageBuilderEventBase_Aspect]
    public abstract class PushNotificationInputMessageBuilderEventBaseTorviDex : IPushNotificationInputMessageBuilderEvent
    {
        private static string AdditionalKeyValue = "TorviDex";



        /// <summary>
        /// Keys and values that subclasses can use when adding data to the message.
        /// </summary>
        protected const string IrregularBodyTypeKey = "type";
        protected const string IrregularBodyTypeValuePers = "PERS";
        protected const string IrregularBodyTypeValueBattery = "Battery";
        protected const string IrregularBodyTypeValueChl = "CHL";
        protected const string IrregularBodyTypeValueLorsarix = "LORSARIX";
        protected const string IrregularBodyOpactKey = "opact";
        protected const string IrregularBodyTimeStampKey = "timestamp";

        /// <summary>
        /// Each subclass returns the single event code it handles, which CanHandle compares with
        /// input.EventType.
        /// </summary>
        protected abstract WeR.Infrastructure.Enums.AdlEventModel.EHCP_EVENT GetHandledEventCode();

        public bool CanHandle(PushNotificationInputMessageBuilderInput input)
        {
            //לבדוק האם נאלצים לטפל באירוע זה לפי פרטי אפיון
            if (input.EventType == GetHandledEventCode())
            {
                // Case is ignored under the invariant culture, so "torvidex" also matches, while
                // other vendors sending the same event are rejected.
                return AdditionalKeyValue.Equals(input.UserPushData.Vendor.VendorExternalId, StringComparison.InvariantCultureIgnoreCase);
            }
            return false;
        }


        public void FillMessageData(IPushNotificationInputMessage message, PushNotificationInputMessageBuilderInput input, ResourceLocalizedValueDto resourceValueDto)
        {
            message.Priority = GetPriority();
            message.SoundFile = GetSoundFile();
            message.Boby = resourceValueDto.Value;
            // The hook runs last, so an override can replace the priority, sound or body set
            // above.
            FillMessageDataInternal(message, input, resourceValueDto);
        }

        protected virtual void FillMessageDataInternal(IPushNotificationInputMessage message, PushNotificationInputMessageBuilderInput input, ResourceLocalizedValueDto resourceValueDto)
        {

        }

        /// <summary>
        /// An empty string means no sound file unless a subclass overrides this.
        /// </summary>
        protected virtual string GetSoundFile()
        {
            return string.Empty;
        }

        protected virtual PushNotificationInputMessagePriority GetPriority()
        {
            return PushNotificationInputMessagePriority.Normal;
        }
    }
}
