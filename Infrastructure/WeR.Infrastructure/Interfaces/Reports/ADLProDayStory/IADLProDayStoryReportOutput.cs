/*
 * Pro day-story output keyed by activity type, holding a string array and a duration for each
 * type, plus missing-information entries.
 */
using System.Collections.Generic;
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IADLProDayStoryReportOutput : IADLDayStoryReportOutputBase
    {
        Dictionary<ActvtTypes, string[]> actvtHash { get; set; }
        Dictionary<ActvtTypes, double> actvtDurHash { get; set; }
        List<IDailyReportMissingInformation> missingInformation { get; set; }
    }
}
