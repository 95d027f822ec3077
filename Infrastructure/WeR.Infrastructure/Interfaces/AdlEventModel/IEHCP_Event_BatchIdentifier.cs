namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// An event that answers a batch file sent to the panel.
    /// </summary>
    public interface IEHCP_Event_BatchIdentifier : IEHCP_EVENT_MESSAGE
    {
        int BatchIdentifier { get; set; }
    }
}
