using WeR.Infrastructure.Enums.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A device was reset (hardware or factory reset).
    /// </summary>
    public interface IEHCP_EVENT_DEVICE_RESET_INFORMATION : IEHCP_EVENT_MESSAGE
    {
        DEVICE_TYPE DeviceType { get; set; }
    }
}
