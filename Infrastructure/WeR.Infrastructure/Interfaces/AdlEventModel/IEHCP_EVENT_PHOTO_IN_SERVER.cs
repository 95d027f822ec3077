namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// Photos of a panel's camera stored on the server.
    /// </summary>
    public interface IEHCP_EVENT_PHOTO_IN_SERVER : IEHCP_EVENT_MESSAGE
    {
        List<string> Links { get; set; }
    }
}
