namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// A device associated with another, and how.
    /// </summary>
    public interface IDeviceAssociation
    {
        IDeviceAdl RelatedDevice { get; set; }
        DeviceAssociationTypes AssociationType { get; set; }
    }
}
