namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// Told when the associations of a device of an account change.
    /// </summary>
    public interface IDeviceAssociationNotifyExt
    {
        void OnDeviceAssociationUpdated(IDeviceAdl device, string account);
    }
}
