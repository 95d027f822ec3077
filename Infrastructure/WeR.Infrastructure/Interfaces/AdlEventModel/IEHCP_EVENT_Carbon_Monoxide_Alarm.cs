namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A carbon-monoxide alarm.
    /// </summary>
    public interface IEHCP_EVENT_Carbon_Monoxide_Alarm : IEHCP_EVENT_MESSAGE
    {

    }
}
