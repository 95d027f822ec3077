namespace ServiceBroker.Infrastructure.Interfaces.Payloads.ClientUpdates
{
    /// <summary>
    /// A panel left test mode.
    /// </summary>
    public interface IPanelTestModeEndStatusClientUpdatePayload : IClientUpdatePayload
    {
    }
}
