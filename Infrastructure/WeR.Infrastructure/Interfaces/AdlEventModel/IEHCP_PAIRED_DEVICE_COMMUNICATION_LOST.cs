namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A paired device stopped communicating.
    /// </summary>
    public interface IEHCP_PAIRED_DEVICE_COMMUNICATION_LOST : IEHCP_EVENT_MESSAGE
    {

    }
}
