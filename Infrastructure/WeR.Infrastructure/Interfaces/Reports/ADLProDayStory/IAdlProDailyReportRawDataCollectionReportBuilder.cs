/*
 * Turns pro daily raw data into a calculated report of the caller's class T.
 */
namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IAdlProDailyReportRawDataCollectionReportBuilder
    {
        T Build<T>(IDailyReportRawData dailyReportRawDataCollection) where T : class, IDailyReportDataCalculatedBase;
    }
}
