/*
 * Concrete List<IEventData> that satisfies IDailyReportActivityCollection and adds no members of
 * its own.
 */
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

#pragma warning disable 1591 // disables warnings about missing comments in visibility tags

namespace BL.Reports.AdlProDayStoryReport
{
    public class DailyReportActivityCollection : System.Collections.Generic.List<IEventData>, IDailyReportActivityCollection
    {
    }
}
