/*
 * Every calculated report type must be able to convert itself into day-story UI output.
 */
namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IDailyReportDataCalculatedBase
    {
        IADLDayStoryReportOutputBase ToReportUiResult();
    }
}
