namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// The panel asks for its out-of-home timer (the resident left home).
    /// </summary>
    public interface IEHCP_EVENT_OUT_OF_HOME_TIMER_CONFIGURATION_REQUEST : IEHCP_EVENT_MESSAGE
    {
        int timeSinceMonitoredUserleftHomeMinutes { get; set; }
    }
}
