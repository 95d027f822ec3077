using System;
using WeR.Infrastructure.Enums.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// An alert message of a panel.
    /// </summary>
    public interface IAlertMsg
    {
        int PanelId { get; set; }
        string panelAccount { get; set; }
        string OriginalMessage { get; set; }
        DEVICE_TYPE DeviceType { get; set; }
        string DeviceLabel { get; set; }
        IEHCP_EVENT_MESSAGE SpecificEvent { get; set; }
        bool IsAckOk { get; set; }
        int OffsetFromUtc { get; set; }
        DateTime PanelTime { get; set; }
        DateTime PanelUtcTime { get; set; }
        DateTime ServerTime { get; set; }
        DateTime ServerUtcTime { get; set; }
    }
}
