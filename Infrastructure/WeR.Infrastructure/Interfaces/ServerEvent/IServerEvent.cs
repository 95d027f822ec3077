using System;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// An event the server raises for a panel or one of its devices.
    /// </summary>
    public interface IServerEvent
    {
        ServerEventTypesEnum EventType { get; }
        int PanelId { get; set; }
        string Account { get; set; }
        string DeviceId { get; set; }
        DateTime LocalTime { get; set; }
        DateTime UtcTime { get; set; }
        DateTime ServerTime { get; set; }
        DateTime ServerUtcTime { get; set; }
        string SenderId { get; set; }
        string SenderType { get; set; }
        long SequenceCalculated { get; }

        /// <summary>
        /// The alert message that stands for the event.
        /// </summary>
        IAlertMsg GetAlertMessage();
    }
}
