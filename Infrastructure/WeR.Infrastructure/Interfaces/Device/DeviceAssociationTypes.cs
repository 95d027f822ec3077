namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// How a device is associated with another.
    /// </summary>
    public enum DeviceAssociationTypes
    {
        ReadOnly,
        AuthorizateBedToPir
    }
}
