/*
 * One report row: a logical activity type, its duration as a double, and an array of time-cell
 * strings.
 */
using MvcAdlApi.NewCode.Enum;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IDailyReportData
    {
        LogicalActivityTypesEnum LogicalActivityType { get; set; }
        double Duration { get; set; }
        string[] TimeCellArray { get; set; }
    }
}
