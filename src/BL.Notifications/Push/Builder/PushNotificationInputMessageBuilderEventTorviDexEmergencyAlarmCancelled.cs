/*
 * Builds the push notification content for the global alert-cancel event: a fixed title and a
 * three-entry body map holding the type, the message family attribute and the panel timestamp. It
 * derives from the TorviDex base builder and supplies only the handled event code and the message
 * fill step.
 */
using LORRITOR.Zeus.Core.Model;
using PostSharp.Patterns.Diagnostics;
using System.Collections.Generic;
using WeR.Infrastructure.Adl;
using WeR.Infrastructure.Enums;
using AdlEventModel = WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.Notification;

namespace BL.Notifications.Push.Builder
{
    public class PushNotificationInputMessageBuilderEventTorviDexEmergencyAlarmCancelled : PushNotificationInputMessageBuilderEventBaseTorviDex
    {
        protected override AdlEventModel.EHCP_EVENT GetHandledEventCode()
        {
            return AdlEventModel.EHCP_EVENT.EV_I_GLOBAL_ALT_CANCEL;
        }

        protected override void FillMessageDataInternal(IPushNotificationInputMessage message, PushNotificationInputMessageBuilderInput input, WeR.Infrastructure.Entites.Resources.ResourceLocalizedValueDto resourceValueDto)
        {
            message.Title = "Panic Alert!";

            message.IrregularBodyValues = new Dictionary<string, string>
            {
                { IrregularBodyTypeKey, IrregularBodyTypeValuePers },
                { IrregularBodyOpactKey, AlertAttributeCollectionHelper.TryGetValueFromAttributeCollection(input.AlertMsg.AlertAttributes, AlertAttributeTypeEnum.MessageFamily, "4012") },
                { IrregularBodyTimeStampKey, (input.AlertMsg.PanelTime - new System.DateTime(1970, 1, 1)).TotalSeconds.ToString("F0", System.Globalization.CultureInfo.InvariantCulture) },
            };
        }
    }
}
