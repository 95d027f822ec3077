using System;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// The last notification kept for a device (or mobile application) and event.
    /// </summary>
    public interface IPanelDeviceNotifiedRow
    {
        long Sequence { get; set; }
        string Status { get; set; }
        DateTime? AlertSentUtc { get; set; }
    }
}
