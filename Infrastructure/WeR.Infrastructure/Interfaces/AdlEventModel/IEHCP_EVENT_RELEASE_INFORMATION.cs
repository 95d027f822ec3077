using WeR.Infrastructure.Enums.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// The software release a device reports.
    /// </summary>
    public interface IEHCP_EVENT_RELEASE_INFORMATION : IEHCP_EVENT_MESSAGE
    {
        DEVICE_TYPE deviceType { get; set; }
        int AttributeType { get; set; }
    }
}
