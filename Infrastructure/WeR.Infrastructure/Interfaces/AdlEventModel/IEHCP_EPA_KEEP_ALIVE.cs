using System;

namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A paired device's keep-alive.
    /// </summary>
    public interface IEHCP_EPA_KEEP_ALIVE : IEHCP_EVENT_MESSAGE
    {
        DateTime LastKeepAliveUtc { get; set; }
    }
}
