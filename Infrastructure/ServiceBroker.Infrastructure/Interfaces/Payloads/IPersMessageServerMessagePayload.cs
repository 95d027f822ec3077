namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// An event of the PERS receiver: its JSON text.
    /// </summary>
    public interface IPersMessageServerMessagePayload : IServerMessagePayload
    {
        string Message { get; set; }
    }
}
