namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// Every retry of a notification failed.
    /// </summary>
    public interface IEHCP_EVENT_NOTIFICATION_FAILED : IEHCP_EVENT_MESSAGE
    {
        string Destination { get; set; }
    }
}
