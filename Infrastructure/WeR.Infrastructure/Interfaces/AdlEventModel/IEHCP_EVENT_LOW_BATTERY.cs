namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A device's battery is low.
    /// </summary>
    public interface IEHCP_EVENT_LOW_BATTERY : IEHCP_EVENT_MESSAGE
    {

    }
}
