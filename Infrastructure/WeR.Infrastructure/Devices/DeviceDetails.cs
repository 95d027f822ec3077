using WeR.Infrastructure.Interfaces.Device;

namespace WeR.Infrastructure.Devices
{
    /// <summary>
    /// A device of a panel as the panel numbers it.
    /// </summary>
    public class DeviceDetails : IDeviceDetails
    {
        public string DeviceLabel { get; set; }
    }
}
