namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A panic raised from the mobile application.
    /// </summary>
    public interface IEHCP_APPLICATION_PANIC : IEHCP_EVENT_MESSAGE
    {

    }
}
