/*
 * Fills a push message for a glass-break event by overriding the TorviDex base builder's hooks:
 * the event code, the sound file name, and the title, body and extra values.
 */
using BL.Notifications.ServicesInputModels.Events;
using System.Collections.Generic;
using WeR.Infrastructure.Adl;
using WeR.Infrastructure.Entites.Resources;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.Notification;

namespace BL.Notifications.Push.Builder
{
    public class PushNotificationInputMessageBuilderEventTorviDexGlassBreak : PushNotificationInputMessageBuilderEventBaseTorviDex
    {
        /// <summary>
        /// Determen the EHCP_EVENT code that represent the Event message handled by this builder
        /// </summary>
        protected override EHCP_EVENT GetHandledEventCode()
        {
            return EHCP_EVENT.GLASSBREAK;
        }

        protected override string GetSoundFile()
        {
            return "glass.mp3";
        }

        protected override void FillMessageDataInternal(IPushNotificationInputMessage message, PushNotificationInputMessageBuilderInput input, ResourceLocalizedValueDto resourceValueDto)
        {
            message.Title = "CHL Alert!";
            // {0} in the resource template takes the zone name, or string.Empty when none is
            // returned; a template that names an index above {0} makes string.Format throw
            // FormatException.
            message.Boby = string.Format(resourceValueDto.Value, AlertAttributeCollectionHelper.TryGetValueFromAttributeCollection(input.AlertMsg.AlertAttributes, AlertAttributeTypeEnum.ZoneName, string.Empty));

            // Each call builds its own dictionary, so messages never share one; its single pair
            // comes from inherited constants.
            var irregularBodyValues = new Dictionary<string, string> { { IrregularBodyTypeKey, IrregularBodyTypeValueChl } };
            message.IrregularBodyValues = irregularBodyValues;
        }
    }
}
