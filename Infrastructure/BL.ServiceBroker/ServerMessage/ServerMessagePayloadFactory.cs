using System;
using System.Collections.Generic;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Enums;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Infrastructure.Ioc;

namespace BL.ServiceBroker.ServerMessage
{
    /// <summary>
    /// Makes a new payload of the asked payload interface from the container, its header's message type set
    /// to the one its consumer picks it by.
    /// </summary>
    public class ServerMessagePayloadFactory : IServerMessagePayloadFactory
    {
        /// <summary>
        /// The message type of each payload interface (by name) that a consumer tells apart by message type.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, ServerMessageTypes> MessageTypes = new Dictionary<string, ServerMessageTypes>
        {
            { "IAlertServerMessagePayload", ServerMessageTypes.ALERT_MESSAGE_TYPE },
            { "IAlertRtProcServerMessagePayload", ServerMessageTypes.ALERT_MESSAGE_RT_PROC_TYPE },
            { "IAlertManualMessagePayload", ServerMessageTypes.ALERT_MESSAGE_MANUAL },
            { "INotificationMessagePayload", ServerMessageTypes.AlertNotificationHandler },
            { "IEupHealthCareServerMessagePayload", ServerMessageTypes.HealthCare },
            { "IEupBumblebeeServerMessagePayload", ServerMessageTypes.Bumblebee },
            { "IEupSubscriberManagerInternalServerMessagePayload", ServerMessageTypes.EupSubscriberManagerInternalServerMessagePayload },
            { "IPushNotificationPanelGroupsServerMessagePayload", ServerMessageTypes.PushNotificationPanelDispatch },
            { "IPushNotificationFeedbackServerMessagePayload", ServerMessageTypes.PushNotificationFeedback },
            { "IGsmReceptionTestClientUpdatePayload", ServerMessageTypes.ClientUpdateTestGsmReceiption },
            { "IPanelTestModeStartStatusClientUpdatePayload", ServerMessageTypes.ClientUpdateTestModeStatusStart },
            { "IPanelTestModeEndStatusClientUpdatePayload", ServerMessageTypes.ClientUpdateTestModeStatusEnd },
            { "IDeviceDetectionTestResultClientUpdatePayload", ServerMessageTypes.ClientUpdateTestDeviceDetection }
        };

        public T Build<T>() => (T)Build(typeof(T));

        /// <summary>
        /// A new payload of the payload interface given.
        /// </summary>
        public object Build(Type payloadInterface)
        {
            var payload = IocManager.Instance.Resolve(payloadInterface);
            if (payload is IServerMessagePayload serverMessagePayload)
            {
                serverMessagePayload.Header ??= new ServerMessageHeader();
                if (MessageTypes.TryGetValue(payloadInterface.Name, out var messageType))
                    serverMessagePayload.Header.MessageType = messageType;
            }

            return payload;
        }
    }
}
