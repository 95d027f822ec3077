/*
 * Carries one alert from a panel through processing: the panel and vendor it came from and how it
 * was sent (protocol, model, counter, dual-communication status). It also holds the device that
 * raised it, the event-specific payload and attributes, and the panel's and server's times in
 * local and UTC form.
 */
using System;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// An alert message of a panel.
    /// </summary>
    public interface IAlertMsg : IBaseADLMessage
    {
        int PanelId { get; set; }
        int VendorId { get; set; }
        string OriginalMessage { get; set; }
        EVENT_TYPE EventType { get; set; }
        PanelDeviceTypes PanelDeviceType { get; set; }
        int model { get; set; }
        int protocolVersion { get; set; }
        int MessageCounter { get; set; }
        PROTOCOL_TYPE TypeOfProtocol { get; set; }
        DualCommunicationStatusTypes DualCommunicationStatusType { get; set; }
        DEVICE_TYPE DeviceType { get; set; }
        string DeviceLabel { get; set; }
        /// <summary>
        /// Holds the event-type-specific message, such as IEHCP_EVENT_FALL_DETECTED with its RSSI
        /// level.
        /// </summary>
        IEHCP_EVENT_MESSAGE SpecificEvent { get; set; }
        IAlertAttributeCollection AlertAttributes { get; set; }
        Guid AlertRawId { get; set; }
        bool IsAckOk { get; set; }
        int OffsetFromUtc { get; set; }
        DateTime PanelTime { get; set; }
        DateTime PanelUtcTime { get; set; }
        DateTime ServerTime { get; set; }
        DateTime ServerUtcTime { get; set; }
        DateTime CreateDate { get; set; }
        bool AlertAdded { get; set; }
        WeR.Infrastructure.ServicePackages.ServicePackageData ServicePackage { get; set; }
    }
}
