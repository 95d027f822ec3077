using WeR.Infrastructure.Interfaces.Panel;

namespace WeR.Infrastructure.Entites.ADL
{
    /// <summary>
    /// A paired device whose panel is to be told of its state, and the notification-state row that records it.
    /// </summary>
    public class PairedDeviceNotificationState : IPairedDeviceNotificationState
    {
        public int PanelDeviceNotificationStateId { get; set; }
        public int PanelId { get; set; }
        public string Account { get; set; }
        public string DeviceIdentifier { get; set; }
    }
}
