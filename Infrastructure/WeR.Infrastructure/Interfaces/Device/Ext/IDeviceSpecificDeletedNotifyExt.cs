namespace WeR.Infrastructure.Interfaces.Device.Ext
{
    /// <summary>
    /// Told when a device installation was deleted.
    /// </summary>
    public interface IDeviceSpecificDeletedNotifyExt
    {
        void Notify(int deviceInstallationId);
    }
}
