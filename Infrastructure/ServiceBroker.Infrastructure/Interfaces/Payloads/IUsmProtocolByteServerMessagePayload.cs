namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// A user-message (USM) events message of a panel, as received.
    /// </summary>
    public interface IUsmProtocolByteServerMessagePayload : IServerMessagePayload
    {
        byte[] Data { get; set; }
    }
}
