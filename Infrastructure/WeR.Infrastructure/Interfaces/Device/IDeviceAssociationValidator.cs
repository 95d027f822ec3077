namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// Checks an association of two devices; throws when they can not be associated so.
    /// </summary>
    public interface IDeviceAssociationValidator
    {
        bool ShouldRun(DeviceAssociationTypes associationType);
        void Validate(IDeviceAdl parentDevice, IDeviceAdl associatedDevice, DeviceAssociationTypes associationType);
    }
}
