using System;
using System.Collections.Generic;
using PostSharp.Aspects;
using WeR.Infrastructure.Interfaces.KafkaEvents;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace BL.Parsing.Kafka
{
    /// <summary>
    /// Required by BinaryFormatter in Serialize. Derived events need their own [Serializable],
    /// since the attribute is not inherited.
    /// </summary>
    [Serializable]
    public abstract class ExternalSystemEventBase : IExternalSystemEvent
    {
        public int PanelId { get; set; }
        public string AccountNumber { get; set; }
        public string ResidentCode { get; set; }
        public string InstanceName { get; set; }
        public DateTime EventDate { get; set; }
        public DateTime EventUtcDate { get; set; }
        public DateTime ServerTime { get; set; }
        public DateTime ServerUtcTime { get; set; }
        public bool? BitValue { get; set; }
        public string OriginalMessage { get; set; }
        public string ExternalSystemName => "IControl";

        public abstract ExternalSystemEventTypesEnum EventType { get; }
        public abstract ExternalSystemStateTypeEnum StateType { get; }
        public abstract EHCP_EVENT EhcpEvent { get; }

        /// <summary>
        /// Serializes the current event object to a Base64 string using binary serialization.
        /// </summary>
        /// <returns>A Base64 representation of the serialized event object.</returns>
        public string Serialize()
        {
            using (var ms = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(ms, this);
                ms.Flush();
                ms.Position = 0;
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// Generates an alert message based on the current external system event.
        /// </summary>
        /// <returns>An <see cref="IAlertMsg"/> object containing details about the event, such as account number, event type, panel time, and server time.</returns>
        public IAlertMsg GetAlertMessage()
        {
            // Any failure, including an unregistered type in the container, returns null instead
            // of throwing.
            try
            {
                var alertMsg =  IocManager.Instance.Resolve<IAlertMsg>();

                alertMsg.OriginalMessage = this.OriginalMessage;

                alertMsg.EventType = EVENT_TYPE.EVENT;

                // Fixed protocol values: no panel frame exists for these events, so the counter,
                // model and version are zero and the ack is marked OK.
                alertMsg.PanelDeviceType = PanelDeviceTypes.EB_panel;
                alertMsg.model = 0;
                alertMsg.protocolVersion = 0;
                alertMsg.MessageCounter = 0;
                alertMsg.TypeOfProtocol = PROTOCOL_TYPE.AD_LIB;
                alertMsg.IsAckOk = true;
                alertMsg.panelAccount = this.AccountNumber;

                // Offset is local minus UTC, truncated to whole minutes. For example, 14:30 local
                // and 12:30 UTC give 120.
                var accountTimeOffset = this.EventDate - EventUtcDate;
                alertMsg.OffsetFromUtc = (int)accountTimeOffset.TotalMinutes;
                alertMsg.PanelUtcTime = this.EventUtcDate;
                alertMsg.PanelTime = this.EventDate;

                alertMsg.ServerUtcTime = this.ServerUtcTime;
                alertMsg.ServerTime = this.ServerTime;

                // The specific event is always a SYNC message for device 0 with an empty
                // identifier, whatever the derived event type.
                alertMsg.SpecificEvent = IocManager.Instance.Resolve<IEHCP_EVENT_MESSAGE>();
                alertMsg.SpecificEvent.deviceNumber = 0;
                alertMsg.SpecificEvent.ehcpEvent = EHCP_EVENT.SYNC;
                alertMsg.SpecificEvent.DeviceIdentifier = "";

                return alertMsg;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Retrieves additional attributes associated with the external system event.
        /// </summary>
        /// <returns>A list of key-value pairs, where the key is an <see cref="AlertAttributeTypeEnum"/> representing the attribute type, and the value is a string containing the attribute description.</returns>
        public List<KeyValuePair<AlertAttributeTypeEnum, string>> GetAdditionalAttributes()
        {
            try
            {
                // The base class has no extra attributes and returns an empty list.
                return new List<KeyValuePair<AlertAttributeTypeEnum, string>>();
            }
            catch
            {
                return null;
            }
        }
    }
}
