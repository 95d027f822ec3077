/*
 * A calculated report that carries a whole family day-story result.
 */
using WeR.Infrastructure.Interfaces.Panel;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IAdlFamilyFullMultiDayReportDataCalculated : IDailyReportDataCalculatedBase
    {
        IDayStoryResult RawDataCollection { get; set; }
    }
}
