using WeR.Infrastructure.Enums.Adl;

namespace WeR.Infrastructure.Interfaces.Account
{
    /// <summary>
    /// A device of a registration.
    /// </summary>
    public interface IAccountDevice
    {
        string SerialNumber { get; set; }
        AdlHardwareDeviceTypeEnum HardwareDeviceType { get; set; }
        long DecimalSerialNumber { get; }
    }
}
