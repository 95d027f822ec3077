namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// An alarm was cancelled.
    /// </summary>
    public interface IEHCP_EVENT_ALARM_CANCELLED : IEHCP_EVENT_MESSAGE
    {

    }
}
