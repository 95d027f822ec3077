namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// An event reported by hand, with its description.
    /// </summary>
    public interface IEHCP_EVENT_MANUAL : IEHCP_EVENT_MESSAGE
    {
        string Description { get; set; }
    }
}
