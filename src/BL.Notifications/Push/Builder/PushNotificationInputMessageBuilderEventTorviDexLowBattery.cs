/*
 * Builds the push message for the BATTERY event by overriding the base TorviDex builder's hooks:
 * it reports BATTERY as the event code, names sos.mp3 as the sound, and fills the title, body and
 * battery irregular-body tag.
 */
using System.Collections.Generic;
using WeR.Infrastructure.Entites.Resources;
using WeR.Infrastructure.Enums;
using AdlEventModel = WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.Notification;

namespace BL.Notifications.Push.Builder
{
    public class PushNotificationInputMessageBuilderEventTorviDexLowBattery
        : PushNotificationInputMessageBuilderEventBaseTorviDex
    {

        protected override AdlEventModel.EHCP_EVENT GetHandledEventCode()
        {
            return AdlEventModel.EHCP_EVENT.BATTERY;
        }

        protected override string GetSoundFile()
        {
            return @"sos.mp3";
        }

        protected override void FillMessageDataInternal(IPushNotificationInputMessage message, PushNotificationInputMessageBuilderInput input, ResourceLocalizedValueDto resourceValueDto)
        {
            message.Title = "Battery Alert!";
            // Unlike the builders that read alert attributes, this one fills the localized text's
            // {0} placeholder with the input's device label, so the body names the device instead
            // of a message code.
            message.Boby = string.Format(resourceValueDto.Value, input.DeviceLabel);
            var irregularBodyValues = new Dictionary<string, string>
            {
                {IrregularBodyTypeKey, IrregularBodyTypeValueBattery}
            };

            message.IrregularBodyValues = irregularBodyValues;
        }
    }
}
