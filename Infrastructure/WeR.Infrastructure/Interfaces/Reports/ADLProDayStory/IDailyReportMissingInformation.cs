/*
 * A period with missing information: why it is missing, its start and end, and the activity
 * recorded before it.
 */
using System;
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IDailyReportMissingInformation
    {
        DailyReportMissingInformationTypes Reason { get; set; }
        DateTime StartTime { get; set; }
        DateTime EndTime { get; set; }
        IDailyReportPreviousActivity PreviousActivity { get; set; }
    }
}
