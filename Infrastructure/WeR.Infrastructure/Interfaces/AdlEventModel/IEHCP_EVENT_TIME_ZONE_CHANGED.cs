namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// The panel's time zone changed.
    /// </summary>
    public interface IEHCP_EVENT_TIME_ZONE_CHANGED : IEHCP_EVENT_MESSAGE
    {
        int? NewTimeZoneId { get; set; }
    }
}
