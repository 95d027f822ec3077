// Types of BL.ServiceBroker.ServerMessage.Payload.ClientUpdates that nothing but a CoreIocInstaller registration names.
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Payloads.ClientUpdates;

namespace BL.ServiceBroker.ServerMessage.Payload.ClientUpdates
{
    /// <summary>
    /// Declares no members of its own.
    /// </summary>
    public class ClientUpdatesServerMessagePayloadFactory : IClientUpdatesServerMessagePayloadFactory
    {
    }

    /// <summary>
    /// Built through ServerMessagePayloadFactory as IDeviceDetectionTestResultClientUpdatePayload,
    /// its Header.MessageType is set to ClientUpdateTestDeviceDetection.
    /// </summary>
    public class DeviceDetectionTestResultClientUpdatePayload : IDeviceDetectionTestResultClientUpdatePayload
    {
        public int TestSequenceId { get; set; }
        public int DeviceId { get; set; }
        public bool IsTampered { get; set; }
        public bool IsBatteryLow { get; set; }
        public int RfLevel { get; set; }
        public int ActivityType { get; set; }
        public int PanelId { get; set; }
        /// <summary>
        /// ServerMessageBuilder copies this header's message type, delay and retry count into the
        /// message's own header, first replacing a null header with an empty one.
        /// </summary>
        public ServerMessageHeader Header { get; set; }
    }

    /// <summary>
    /// ServerMessagePayloadFactory sets its header's message type to ClientUpdateTestGsmReceiption.
    /// </summary>
    public class GsmReceptionTestClientUpdatePayload : IGsmReceptionTestClientUpdatePayload
    {
        public int TestSequenceId { get; set; }
        public int RssiLevel { get; set; }
        public int PanelId { get; set; }
        public ServerMessageHeader Header { get; set; }
    }

    /// <summary>
    /// Carries only the panel id and header; its factory message type is
    /// ClientUpdateTestModeStatusEnd.
    /// </summary>
    public class PanelTestModeEndStatusClientUpdatePayload : IPanelTestModeEndStatusClientUpdatePayload
    {
        public int PanelId { get; set; }
        public ServerMessageHeader Header { get; set; }
    }

    /// <summary>
    /// Its factory message type is ClientUpdateTestModeStatusStart.
    /// </summary>
    public class PanelTestModeStartStatusClientUpdatePayload : IPanelTestModeStartStatusClientUpdatePayload
    {
        public int StartTrigger { get; set; }
        public int TimeLimit { get; set; }
        public int PanelId { get; set; }
        public ServerMessageHeader Header { get; set; }
    }
}
