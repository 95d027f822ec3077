namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A peripheral's AC power failed or came back.
    /// </summary>
    public interface IEHCP_EVENT_PERIPHERAL_AC_POWER_FAIL : IEHCP_EVENT_MESSAGE
    {
    }
}
