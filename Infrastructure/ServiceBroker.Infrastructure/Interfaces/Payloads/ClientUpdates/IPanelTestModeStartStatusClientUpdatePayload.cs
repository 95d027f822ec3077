namespace ServiceBroker.Infrastructure.Interfaces.Payloads.ClientUpdates
{
    /// <summary>
    /// A panel entered test mode.
    /// </summary>
    public interface IPanelTestModeStartStatusClientUpdatePayload : IClientUpdatePayload
    {
        int StartTrigger { get; set; }
        int TimeLimit { get; set; }
    }
}
