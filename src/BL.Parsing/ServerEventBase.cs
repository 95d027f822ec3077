/*
 * Base for server events: each instance gets a fresh random raw id and a sequence provider from
 * the IoC container when built, and callers set the panel, account, sender fields and four
 * timestamps. GetAlertMessage turns these values into an alert message resolved from the
 * container, filling fixed defaults plus the account, times, device id and two sender attributes.
 * SequenceCalculated and GetDeviceByKey call container services with UtcTime, DeviceId and
 * PanelId, so those should be set before either is used.
 */
using System;
using ServiceBroker.Infrastructure;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.ServerEvent;
using WeR.Infrastructure.Interfaces.Helpers;

namespace BL.Parsing
{
    [Serializable]
    public abstract  class ServerEventBase : IServerEvent
    {
        private readonly IServerEventSequenceProvider _sequenceProvider;

        protected ServerEventBase()
        {
            
            // Every new event gets its own id, which GetAlertMessage later copies onto the alert.
            AlertRawId = Guid.NewGuid();
            // Resolved in the constructor, so the IoC container must be configured before any
            // derived event is created.
            _sequenceProvider = IocManager.Instance.Resolve<IServerEventSequenceProvider>();
        }
        public abstract ServerEventTypesEnum EventType { get; }
        public int PanelId { get; set; }
        public string Account { get; set; }
        public DateTime LocalTime { get; set; }
        public DateTime UtcTime { get; set; }
        public DateTime ServerTime { get; set; }
        public DateTime ServerUtcTime { get; set; }

        public string DeviceId { get; set; }
        public string SenderId { get; set; }
        public string SenderType { get; set; }
        public Guid AlertRawId { get; set; }
        /// <summary>
        /// Worked out on every read rather than stored, so the value follows whatever UtcTime holds
        /// at that moment.
        /// </summary>
        public long SequenceCalculated => _sequenceProvider.GetSequence(UtcTime);

        public virtual IAlertMsg GetAlertMessage()
        {
            var originalAlertMessage = IocManager.Instance.Resolve<IAlertMsg>();
            originalAlertMessage.OriginalMessage = string.Empty;
            originalAlertMessage.EventType = EVENT_TYPE.ALERTS_EVENT;
            originalAlertMessage.PanelDeviceType = PanelDeviceTypes.ISRAEL;
            originalAlertMessage.model = 0;
            originalAlertMessage.protocolVersion = 0;
            originalAlertMessage.MessageCounter = 0;
            originalAlertMessage.TypeOfProtocol = PROTOCOL_TYPE.NONE;
            originalAlertMessage.IsAckOk = true;
            originalAlertMessage.panelAccount = Account;
            // Example: LocalTime 14:30 and UtcTime 12:00 give 150 minutes; the int cast truncates
            // fractions, so 90.5 becomes 90, and zones behind UTC give a negative value.
            var offset = LocalTime - UtcTime;
            originalAlertMessage.OffsetFromUtc = (int)offset.TotalMinutes;
            originalAlertMessage.PanelUtcTime = UtcTime;
            originalAlertMessage.PanelTime = LocalTime;
            originalAlertMessage.ServerUtcTime = ServerUtcTime;
            originalAlertMessage.ServerTime = ServerTime;
            originalAlertMessage.SpecificEvent = IocManager.Instance.Resolve<IEHCP_EVENT_MESSAGE>();
            originalAlertMessage.SpecificEvent.deviceNumber = 0;
            // The specific event here is always a keep-alive for device 0; derived classes can
            // override this virtual method to change it.
            originalAlertMessage.SpecificEvent.ehcpEvent = EHCP_EVENT.KEEP_ALIVE;
            originalAlertMessage.SpecificEvent.DeviceIdentifier = DeviceId;
            originalAlertMessage.DualCommunicationStatusType = DualCommunicationStatusTypes.None;
            //Add attribtes here
            originalAlertMessage.AlertAttributes = IocManager.Instance.Resolve<IAlertAttributeCollection>();
            // A separate parameter instance is resolved for each attribute: this one for SenderId,
            // the next for SenderType.
            var parameter = IocManager.Instance.Resolve<WeR.Infrastructure.Interfaces.Alerts.INotificationParameter>();
            parameter.Key = AlertAttributeTypeEnum.SenderId;
            parameter.Value = SenderId;
            originalAlertMessage.AlertAttributes.AddOrUpdateAttribute(parameter);
            originalAlertMessage.AlertRawId = AlertRawId;
            //Add attribtes here
            var parameter1 = IocManager.Instance.Resolve<WeR.Infrastructure.Interfaces.Alerts.INotificationParameter>();

            parameter1.Key = AlertAttributeTypeEnum.SenderType;
            parameter1.Value = SenderType;
            originalAlertMessage.AlertAttributes.AddOrUpdateAttribute(parameter1);

            return originalAlertMessage;
        }
        protected WeR.Infrastructure.Interfaces.Device.IDeviceAdl GetDeviceByKey()
        {
            // DeviceId is passed as the row id and looked up within PanelId.
            return IocManager.Instance.Resolve<WeR.Infrastructure.Interfaces.Panel.IDevicesDataManagerAdl>().GetDeviceByRowId(DeviceId, PanelId);
        }
    }
}
