namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// The status information of the panel's devices (event code IT3).
    /// </summary>
    public interface IEHCP_DEVICES_STATUS_INFO_IT3 : IEHCP_EVENT_MESSAGE
    {

    }
}
