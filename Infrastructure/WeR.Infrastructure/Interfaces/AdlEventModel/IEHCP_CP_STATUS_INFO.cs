namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A panel's communication status report.
    /// </summary>
    public interface IEHCP_CP_STATUS_INFO : IEHCP_EVENT_MESSAGE
    {
    }
}
