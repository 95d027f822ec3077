namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A paired device's battery is low.
    /// </summary>
    public interface IEHCP_PAIRED_DEVICE_LOW_BATTERY : IEHCP_EVENT_MESSAGE
    {

    }
}
