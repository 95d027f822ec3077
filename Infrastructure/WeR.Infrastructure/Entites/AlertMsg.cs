/*
 * A record of one alert message. It holds the panel and vendor the message came from and the raw
 * original message. It also holds the event, protocol and device types, a message counter, the
 * parsed specific event and its attribute collection, a raw-record id, and panel and server times
 * in local and UTC form. Because the class is marked Serializable, binary serialization throws
 * unless the objects held in its properties can be serialized as well.
 */
using System;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Entites
{
    /// <summary>
    /// An alert message of a panel: where and when it came from and its specific event.
    /// </summary>
    [Serializable]
    public class AlertMsg : IAlertMsg
    {
        public int PanelId { get; set; }

        public string panelAccount { get; set; }

        public int VendorId { get; set; }

        public string OriginalMessage { get; set; }

        public EVENT_TYPE EventType { get; set; }

        public PanelDeviceTypes PanelDeviceType { get; set; }

        public int model { get; set; }

        public int protocolVersion { get; set; }

        public int MessageCounter { get; set; }

        public PROTOCOL_TYPE TypeOfProtocol { get; set; }

        public DualCommunicationStatusTypes DualCommunicationStatusType { get; set; }

        public DEVICE_TYPE DeviceType { get; set; }

        public string DeviceLabel { get; set; }

        public DateTime CreateDate { get; set; }

        public bool AlertAdded { get; set; }

        public WeR.Infrastructure.ServicePackages.ServicePackageData ServicePackage { get; set; }

        public IEHCP_EVENT_MESSAGE SpecificEvent { get; set; }

        public IAlertAttributeCollection AlertAttributes { get; set; }

        public Guid AlertRawId { get; set; }

        public bool IsAckOk { get; set; }

        public int OffsetFromUtc { get; set; }

        /// <summary>
        /// These four times have the same names and types as the four times that TimeInfo holds.
        /// </summary>
        public DateTime PanelTime { get; set; }

        public DateTime PanelUtcTime { get; set; }

        public DateTime ServerTime { get; set; }

        public DateTime ServerUtcTime { get; set; }
    }
}
