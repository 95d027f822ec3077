/*
 * Holds only the activity type of the previous activity.
 */
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IDailyReportPreviousActivity
    {
        ActvtTypes ActivityType { get; set; }
    }
}
