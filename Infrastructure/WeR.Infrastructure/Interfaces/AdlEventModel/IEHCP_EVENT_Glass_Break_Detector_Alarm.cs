namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A glass-break detector alarm.
    /// </summary>
    public interface IEHCP_EVENT_Glass_Break_Detector_Alarm : IEHCP_EVENT_MESSAGE
    {

    }
}
