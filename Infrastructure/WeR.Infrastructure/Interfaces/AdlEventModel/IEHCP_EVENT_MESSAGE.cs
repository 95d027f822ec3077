using WeR.Infrastructure.Enums.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// The specific event of an alert message: the device it came from.
    /// </summary>
    public interface IEHCP_EVENT_MESSAGE
    {
        EHCP_EVENT ehcpEvent { get; set; }
        int deviceNumber { get; set; }
        string DeviceIdentifier { get; set; }
    }
}
