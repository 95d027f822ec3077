namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A peripheral's status changed.
    /// </summary>
    public interface IEHCP_EVENT_PERIPHERAL_STATUS_CHANGED : IEHCP_EVENT_MESSAGE
    {

    }
}
