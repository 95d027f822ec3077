/*
 * Multi-day output: for each activity type its activities and detections, plus missing-information
 * entries.
 */
using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IADLMultiDayReportOutput : IADLDayStoryReportOutputBase
    {
        List<IGetResidentActivityActivityTypes> ActivityTypes { get; set; }
        List<IGetResidentActivityMissingInformation> MissingInformation { get; set; }
    }
}
