namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A door was opened.
    /// </summary>
    public interface IEHCP_EVENT_Door_Open : IEHCP_EVENT_MESSAGE
    {

    }
}
