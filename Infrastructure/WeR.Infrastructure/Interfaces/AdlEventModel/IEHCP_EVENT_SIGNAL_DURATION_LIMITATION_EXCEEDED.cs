namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A signal (door, window) stayed on longer than its rule allows.
    /// </summary>
    public interface IEHCP_EVENT_SIGNAL_DURATION_LIMITATION_EXCEEDED : IEHCP_EVENT_MESSAGE
    {
        int RuleId { get; set; }
        int durationMinutes { get; set; }
    }
}
