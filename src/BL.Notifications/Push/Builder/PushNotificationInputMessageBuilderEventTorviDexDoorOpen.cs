/*
 * Builds the push message for the door event: it claims the DOOR event code and door.mp3 sound,
 * then fills a fixed title, a body from the localized text with the alert's zone name, and an
 * irregular-body marker.
 */
using System.Collections.Generic;
using WeR.Infrastructure.Adl;
using WeR.Infrastructure.Entites.Resources;
using WeR.Infrastructure.Enums;
using AdlEventModel = WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.Notification;

namespace BL.Notifications.Push.Builder
{
    public class PushNotificationInputMessageBuilderEventTorviDexDoorOpen
        : PushNotificationInputMessageBuilderEventBaseTorviDex
    {

        protected override AdlEventModel.EHCP_EVENT GetHandledEventCode()
        {
            return AdlEventModel.EHCP_EVENT.DOOR;
        }

        protected override string GetSoundFile()
        {
            return @"door.mp3";
        }

        protected override void FillMessageDataInternal(IPushNotificationInputMessage message, PushNotificationInputMessageBuilderInput input, ResourceLocalizedValueDto resourceValueDto)
        {
            message.Title = "CHL Alert!";
            // The resource value is used as the format string; when no ZoneName attribute is
            // found, the empty string passed as the default fills the placeholder.
            message.Boby = string.Format(resourceValueDto.Value,
                AlertAttributeCollectionHelper.TryGetValueFromAttributeCollection(input.AlertMsg.AlertAttributes, AlertAttributeTypeEnum.ZoneName, string.Empty));

            // Assigning this new dictionary replaces any irregular-body values already on the
            // message.
            var irregularBodyValues = new Dictionary<string, string>
            {
                {IrregularBodyTypeKey, IrregularBodyTypeValueChl}
            };

            message.IrregularBodyValues = irregularBodyValues;
        }
    }
}
