namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// An emergency panic alarm was handled.
    /// </summary>
    public interface IEHCP_EVENT_Emergency_Panic_Alarm_Handled : IEHCP_EVENT_MESSAGE
    {

    }
}
