/*
 * Turns a family day-story result into a calculated report of the class T the caller names.
 */
using WeR.Infrastructure.Interfaces.Panel;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IAdlFamilyDailyReportRawDataCollectionReportBuilder
    {
        T Build<T>(IDayStoryResult dailyReportRawDataCollection) where T : class, IDailyReportDataCalculatedBase;
    }
}
