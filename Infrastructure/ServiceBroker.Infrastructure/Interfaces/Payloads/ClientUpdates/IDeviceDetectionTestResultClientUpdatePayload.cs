namespace ServiceBroker.Infrastructure.Interfaces.Payloads.ClientUpdates
{
    /// <summary>
    /// A device a panel detected during its detection test.
    /// </summary>
    public interface IDeviceDetectionTestResultClientUpdatePayload : IClientUpdatePayload
    {
        int TestSequenceId { get; set; }
        int DeviceId { get; set; }
        bool IsTampered { get; set; }
        bool IsBatteryLow { get; set; }
        int RfLevel { get; set; }
        int ActivityType { get; set; }
    }
}
