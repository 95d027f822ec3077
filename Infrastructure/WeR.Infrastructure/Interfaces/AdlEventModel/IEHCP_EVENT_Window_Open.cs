namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A window was opened.
    /// </summary>
    public interface IEHCP_EVENT_Window_Open : IEHCP_EVENT_MESSAGE
    {

    }
}
