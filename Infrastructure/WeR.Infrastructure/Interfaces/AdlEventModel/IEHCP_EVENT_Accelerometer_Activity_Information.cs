namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// Accelerometer activity information (event code AAI).
    /// </summary>
    public interface IEHCP_EVENT_Accelerometer_Activity_Information : IEHCP_EVENT_MESSAGE
    {

    }
}
