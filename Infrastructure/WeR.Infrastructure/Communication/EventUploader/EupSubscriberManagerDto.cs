using System.Collections.Generic;

namespace WeR.Infrastructure.Communication.EventUploader
{
    /// <summary>
    /// A subscriber of the event uploader: its formatters, transmitters and filters, the message types it is sent,
    /// and the service-broker end (logic unit, module, service) its events are queued on.
    /// </summary>
    public class EupSubscriberManagerDto
    {
        public int Id { get; set; }
        public int FilterId { get; set; }
        public int FormatterId { get; set; }
        public int TransmitterId { get; set; }
        public int? HeartbeatFormatterId { get; set; }
        public int? HeartbeatTransmitterId { get; set; }
        public string MessageType { get; set; }
        public string HeartBeatMessageType { get; set; }
        public string LogicUnitId { get; set; }
        public string ServiceBrokerType { get; set; }
        public string ModuleIdentifier { get; set; }
        public string ServiceName { get; set; }
        public string ServiceIdentifier { get; set; }
        public List<EupSubscriberFilterDto> SubscriberFilters { get; set; } = new List<EupSubscriberFilterDto>();
    }
}
