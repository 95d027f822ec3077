namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// A text message for the SMS gateway.
    /// </summary>
    public interface ISmsMessagePayload : IServerMessagePayload
    {
        string PhoneNumber { get; set; }
        string Message { get; set; }
    }
}
