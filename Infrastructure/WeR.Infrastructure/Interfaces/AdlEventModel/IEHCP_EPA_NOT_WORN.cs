namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// The personal alarm is not worn.
    /// </summary>
    public interface IEHCP_EPA_NOT_WORN : IEHCP_EVENT_MESSAGE
    {

    }
}
