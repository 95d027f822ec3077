namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// An event as the event uploader hands it to a subscriber: its identity and its data serialized.
    /// </summary>
    public interface IEupSubscriberManagerInternalServerMessagePayload : IServerMessagePayload
    {
        string Identifier { get; set; }
        int PanelId { get; set; }
        string EventCode { get; set; }
        int AccountId { get; set; }
        string Data { get; set; }
        bool HasSerializedData { get; set; }
    }
}
