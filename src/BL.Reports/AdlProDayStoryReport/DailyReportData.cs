/*
 * Holds one daily report entry: a logical activity type, its duration and an array of time-cell
 * strings, each exposed as a get/set property over a private field.
 */
using MvcAdlApi.NewCode.Enum;
using PostSharp.Patterns.Diagnostics;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

namespace BL.Reports.AdlProDayStoryReport
{
    [Log]
    public class DailyReportData : IDailyReportData
    {
        LogicalActivityTypesEnum logicalActivityType;
        double duration;
        /// <summary>
        /// Starts null, and the property stores and returns this same array reference, so changes
        /// made through it show through to every holder.
        /// </summary>
        string[] timeCellArray;

        public LogicalActivityTypesEnum LogicalActivityType
        {
            get { return logicalActivityType; }
            set { logicalActivityType = value; }
        }
        public double Duration
        {
            get { return duration; }
            set { duration = value; }
        }
        public string[] TimeCellArray
        {
            get { return timeCellArray; }
            set { timeCellArray = value; }
        }
    }
}
