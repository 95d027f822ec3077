using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Payloads;

namespace BL.ServiceBroker.ServerMessage.Payload.Eup
{
    /// <summary>
    /// An event as the event uploader hands it to a subscriber, with the subscriber's formatted message once made.
    /// </summary>
    public class EupSubscriberManagerInternalServerMessagePayload<TMessageType> : IEupSubscriberManagerMessageData<TMessageType>, IEupSubscriberManagerInternalServerMessagePayload
    {
        public ServerMessageHeader Header { get; set; }
        public string Identifier { get; set; }
        public int PanelId { get; set; }
        public string EventCode { get; set; }
        public int AccountId { get; set; }
        public string Data { get; set; }
        public bool HasSerializedData { get; set; }
        public TMessageType SerializedMessage { get; set; }
    }
}
