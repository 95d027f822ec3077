namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// The monitored resident has been out of home too long.
    /// </summary>
    public interface IEHCP_EVENT_OUT_OF_HOME_ALERT : IEHCP_EVENT_MESSAGE
    {
        int timeSinceMonitoredUserleftHomeMinutes { get; set; }
        bool? IsAAOOEventSent { get; set; }
    }
}
