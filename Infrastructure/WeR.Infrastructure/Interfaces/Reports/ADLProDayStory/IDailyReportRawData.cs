/*
 * Collects a date range's report inputs: clusters and the unused ones, unknown clusters,
 * out-of-home and data-lost periods, activities, the latest file arrival and an optional
 * no-activity interval. It then converts itself into a calculated report of class T, with the
 * display type choosing the form.
 */
using System;
using System.Collections.Generic;
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IDailyReportRawData
    {
        DateTime ReportFromDate { get; set; }
        DateTime ReportTillDate { get; set; }
        List<IClusterData> UnusedClusters { get; set; }
        List<IClusterData> Clusters { get; set; }
        List<IEventDataUnknown> UnkonwnClusters { get; set; }
        List<IEventDataOutOfHome> OutOfHomeRecords { get; set; }
        List<IEventDataLost> DataLostPeriods { get; set; }
        IDailyReportActivityCollection ReportActivityList { get; set; }
        DateTime? LatestActivityFileArrival { get; set; }
        int? NoActivityReportInterval { get; set; }
        T ToReport<T>(DailyReportDisplayTypesEnum reportTypeEnum) where T : class, IDailyReportDataCalculatedBase;
    }
}
