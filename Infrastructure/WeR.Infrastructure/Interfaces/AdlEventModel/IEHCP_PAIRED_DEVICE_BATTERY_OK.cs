namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A paired device's battery is OK again.
    /// </summary>
    public interface IEHCP_PAIRED_DEVICE_BATTERY_OK : IEHCP_EVENT_MESSAGE
    {

    }
}
