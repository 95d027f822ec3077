using System;

namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// When pushes may next be sent to a mobile application.
    /// </summary>
    public interface IMobileApplicationPushDataTimingInfo
    {
        int DelayToNextRunMinutes { get; set; }
        DateTime LastRunUtc { get; set; }
        DateTime NowUtc { get; set; }
        bool CanRun();
    }
}
