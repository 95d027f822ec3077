using System;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// A panel's row as the day-story reads it.
    /// </summary>
    public interface IPanelData
    {
        int? NoActivityReportInterval { get; set; }
        DateTime? LastActivityFileReceivedUtc { get; set; }
        int? TimeZoneId { get; set; }
    }
}
