using System;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// The online state last notified for a panel.
    /// </summary>
    public interface IPanelNotifiedState
    {
        int PanelId { get; set; }
        DateTime? OfflineStateUtcTime { get; set; }
    }
}
