/*
 * A calculated daily report holding its missing-information entries and rows, which converts to UI
 * output through its base.
 */
using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IDailyReportDataCalculated : IDailyReportDataCalculatedBase
    {
        List<IDailyReportMissingInformation> MissingInformation { get; set; }
        IList<IDailyReportData> ReportClusterData { get; set; }
    }
}
