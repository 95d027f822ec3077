namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// A device of a panel as the panel numbers it.
    /// </summary>
    public interface IDeviceDetails
    {
        string DeviceLabel { get; set; }
    }
}
