namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A fall was detected (event code AFD).
    /// </summary>
    public interface IEHCP_EVENT_FALL_DETECTED : IEHCP_EVENT_MESSAGE
    {
        int RssiLevel { get; set; }
    }
}
