namespace WeR.Infrastructure.Interfaces.Device.Ext
{
    /// <summary>
    /// Told when a device was paired with a panel.
    /// </summary>
    public interface IDevicePairedNotifyExt
    {
        void Notify(int panelId, string deviceLabel);
    }
}
