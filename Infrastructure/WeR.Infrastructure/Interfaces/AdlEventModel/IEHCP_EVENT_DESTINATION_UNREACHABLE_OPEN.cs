namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A dialing destination is unreachable (event code TDU, open).
    /// </summary>
    public interface IEHCP_EVENT_DESTINATION_UNREACHABLE_OPEN : IEHCP_EVENT_MESSAGE
    {

    }
}
