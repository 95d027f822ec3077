namespace WeR.Infrastructure.Interfaces.Device.Ext
{
    /// <summary>
    /// Told when a device was unpaired from a panel.
    /// </summary>
    public interface IDeviceUnPairedNotifyExt
    {
        void Notify(int panelId, string deviceLabel);
    }
}
