namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// A paired device whose panel is to be told of its state, and the notification-state row that records it.
    /// </summary>
    public interface IPairedDeviceNotificationState
    {
        int PanelDeviceNotificationStateId { get; set; }
        int PanelId { get; set; }
        string Account { get; set; }
        string DeviceIdentifier { get; set; }
    }
}
