namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// Motion was detected.
    /// </summary>
    public interface IEHCP_EVENT_Motion_Detected : IEHCP_EVENT_MESSAGE
    {

    }
}
