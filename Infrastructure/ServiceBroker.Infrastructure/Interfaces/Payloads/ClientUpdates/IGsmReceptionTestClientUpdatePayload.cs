namespace ServiceBroker.Infrastructure.Interfaces.Payloads.ClientUpdates
{
    /// <summary>
    /// A result of a panel's GSM reception test.
    /// </summary>
    public interface IGsmReceptionTestClientUpdatePayload : IClientUpdatePayload
    {
        int TestSequenceId { get; set; }
        int RssiLevel { get; set; }
    }
}
