namespace ServiceBroker.Infrastructure.Interfaces.Payloads.ClientUpdates
{
    /// <summary>
    /// An update a panel sends to the clients watching it.
    /// </summary>
    public interface IClientUpdatePayload : IServerMessagePayload
    {
        int PanelId { get; set; }
    }
}
