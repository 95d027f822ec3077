/*
 * A calculated report that carries the whole pro raw data collection.
 */
namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IFullMultiDayReportDataCalculated : IDailyReportDataCalculatedBase
    {
        IDailyReportRawData RawDataCollection { get; set; }
    }
}
