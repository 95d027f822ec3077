namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// Photos of a panel's camera stored on the server.
    /// </summary>
    public interface IAlertVideoServerMessagePayload : IServerMessagePayload
    {
        string Account { get; set; }
    }
}
