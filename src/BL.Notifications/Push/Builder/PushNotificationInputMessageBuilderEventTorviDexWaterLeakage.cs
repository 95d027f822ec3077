/*
 * Fills the push message for the LORSARIX_WATER_LEAKAGE event code and names "flood.mp3" as its
 * sound file. The steps match the motion builder: a fixed title, then a body formatted from the
 * localized resource text with the alert's AREA attribute, then a dictionary tagging the message
 * as LORSARIX.
 */
using System.Collections.Generic;
using PostSharp.Patterns.Diagnostics;
using WeR.Infrastructure.Adl;
using WeR.Infrastructure.Enums;
using AdlEventModel = WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Entites.Resources;
using WeR.Infrastructure.Interfaces.Notification;
using BL.Notifications.Push.Builder.Base;
namespace BL.Notifications.Push.Builder
{
    public class PushNotificationInputMessageBuilderEventTorviDexWaterLeakage : PushNotificationInputMessageBuilderEventBaseTorviDex
    {
        [Log]
        protected override AdlEventModel.EHCP_EVENT GetHandledEventCode()
        {
            return AdlEventModel.EHCP_EVENT.LORSARIX_WATER_LEAKAGE;
        }

        [Log]
        protected override string GetSoundFile()
        {
            return "flood.mp3";
        }

        [Log]
        protected override void FillMessageDataInternal(IPushNotificationInputMessage message,
            PushNotificationInputMessageBuilderInput input, ResourceLocalizedValueDto resourceValueDto)
        {
            message.Title = "LORSARIX Alert!";
            
            // {0} in the localized text is replaced by the AREA attribute value, or by
            // string.Empty as the default. For example, "Leak in {0}" with area "Kitchen" becomes
            // "Leak in Kitchen".
            message.Boby = string.Format(resourceValueDto.Value,
                AlertAttributeCollectionHelper.TryGetValueFromAttributeCollection(input.AlertMsg.AlertAttributes,
                    AlertAttributeTypeEnum.AREA, string.Empty));

            // The single entry pairs the base-class key IrregularBodyTypeKey with
            // IrregularBodyTypeValueLorsarix. Because a fresh dictionary is assigned, any values
            // set earlier in IrregularBodyValues are dropped.
            var dictionary = new Dictionary<string, string>
            {
                { IrregularBodyTypeKey, IrregularBodyTypeValueLorsarix }
            };
            message.IrregularBodyValues = dictionary;
        }
    }
}
