namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// The status of a mobile application.
    /// </summary>
    public interface IEHCP_MOBILE_APPLICATION_STATUS : IEHCP_EVENT_MESSAGE
    {

    }
}
