using System;

namespace WeR.Infrastructure.Entites.TimeZone
{
    /// <summary>
    /// The panel's and the server's local and UTC times of an event.
    /// </summary>
    public class TimeInfo
    {
        public DateTime PanelTime { get; set; }
        public DateTime PanelUtcTime { get; set; }
        public DateTime ServerTime { get; set; }
        public DateTime ServerUtcTime { get; set; }
    }
}
