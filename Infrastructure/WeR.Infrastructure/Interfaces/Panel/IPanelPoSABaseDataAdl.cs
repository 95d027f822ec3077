using System;
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// A period of activity (PoSA) of one device.
    /// </summary>
    public interface IPanelPoSABaseDataAdl
    {
        int DeviceId { get; set; }
        ActvtTypes ActivityType { get; set; }
        string DeviceLabel { get; set; }
        DateTime? Started { get; set; }
        DateTime? Ended { get; set; }
    }
}
