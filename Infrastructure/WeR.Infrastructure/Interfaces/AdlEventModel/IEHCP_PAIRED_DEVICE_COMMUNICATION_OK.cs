namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A paired device communicates again.
    /// </summary>
    public interface IEHCP_PAIRED_DEVICE_COMMUNICATION_OK : IEHCP_EVENT_MESSAGE
    {

    }
}
