// Types of BL.Maintenance.Timer.Jobs.PanelOfflineAdlJob that nothing but a CoreIocInstaller registration names.
using System;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Timer.StoreProcJob;

namespace BL.Maintenance.Timer.Jobs.PanelOfflineAdlJob
{
    /// <summary>
    /// A plain holder of three nullable panel values; any value never set stays null, so callers
    /// must check HasValue before reading it.
    /// </summary>
    public class PanelData : IPanelData
    {
        public int? NoActivityReportInterval { get; set; }
        public DateTime? LastActivityFileReceivedUtc { get; set; }
        /// <summary>
        /// Null unless a time zone id was set.
        /// </summary>
        public int? TimeZoneId { get; set; }
    }

    public class PanelOfflineAdlTimerJob : ITimerJob
    {
    }

    public class TimerJobPanelOfflineParameters : ITimerJobParameters
    {
    }
}
