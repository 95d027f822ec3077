namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// A panel-information file a panel sent, as received.
    /// </summary>
    public interface IPanelInformationRecordsByteServerMessagePayload : IServerMessagePayload
    {
        byte[] Data { get; set; }
    }
}
