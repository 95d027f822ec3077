using System;

namespace WeR.Infrastructure.Entites.TimeZone
{
    /// <summary>
    /// The time now at a panel and at the server, local and UTC.
    /// </summary>
    public class TimeInfo
    {
        public DateTime PanelTime { get; set; }
        public DateTime PanelUtcTime { get; set; }
        public DateTime ServerTime { get; set; }
        public DateTime ServerUtcTime { get; set; }
    }
}
