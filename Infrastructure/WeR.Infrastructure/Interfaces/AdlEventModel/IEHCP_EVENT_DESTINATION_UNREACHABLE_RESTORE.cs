namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A dialing destination is reachable again (event code TDU, restore).
    /// </summary>
    public interface IEHCP_EVENT_DESTINATION_UNREACHABLE_RESTORE : IEHCP_EVENT_MESSAGE
    {

    }
}
