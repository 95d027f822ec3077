using System;
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// One raw activity (detection) of a device.
    /// </summary>
    public interface IRawActivityRecord
    {
        int DeviceId { get; set; }
        ActvtTypes ActivityType { get; set; }
        string DeviceLabel { get; set; }
        DateTime? Started { get; set; }
        int? ActivitySignalId { get; set; }
    }
}
