/*
 * Wraps raw day-story data in the matching calculated-report object: the pro builder takes
 * IDailyReportRawData and the family builder takes IDayStoryResult. Callers then call
 * ToReportUiResult on the returned object to get report output.
 */
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

namespace BL.Reports.AdlProDayStoryReport;

public class DailyReportRawDataCollectionFullMultiDayReportBuilder : IAdlProDailyReportRawDataCollectionReportBuilder
{
    #region Implementation of IAdlProDailyReportRawDataCollectionReportBuilder

    public T Build<T>(IDailyReportRawData dailyReportRawDataCollection) 
        where T : class, IDailyReportDataCalculatedBase
    {
        // The `as T` cast returns null instead of throwing when the created object cannot be
        // treated as T, so callers must ask for a compatible type.
        return new ADLProFullMultiDayReportDataCalculated()
        {
            RawDataCollection = dailyReportRawDataCollection
        } as T;
    }

    #endregion
}

public class DailyReportRawDataCollectionFamilyFullMultiDayReportBuilder : IAdlFamilyDailyReportRawDataCollectionReportBuilder
{
    #region Implementation of IAdlFamilyDailyReportRawDataCollectionReportBuilder

    public T Build<T>(IDayStoryResult dailyReportRawDataCollection) 
        where T : class, IDailyReportDataCalculatedBase
    {
        // The same null-on-mismatch cast as the pro builder applies here.
        return new ADLFamilyFullMultiDayReportDataCalculated()
        {
            RawDataCollection = dailyReportRawDataCollection
        } as T;
    }

    #endregion
}
