namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// An event sent to the event uploader.
    /// </summary>
    public interface IEupServerMessagePayload : IServerMessagePayload
    {
        int PanelId { get; set; }
    }
}
