/*
 * A List<IEventDataUnknown> exposed as IDailyReportUnknownClusterCollection, whose RemoveAll and
 * AddRange are implemented explicitly and simply forward to the base list.
 */
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;
using System;

#pragma warning disable 1591 // disables warnings about missing comments in visibility tags

namespace BL.Reports.AdlProDayStoryReport
{
    public class DailyReportUnknownClusterCollection : System.Collections.Generic.List<IEventDataUnknown>, IDailyReportUnknownClusterCollection
    {
        /// <summary>
        /// This interface version is reached only through an interface reference and returns how
        /// many items the predicate removed.
        /// </summary>
        int IDailyReportUnknownClusterCollection.RemoveAll(Predicate<IEventDataUnknown> match)
        {
            return base.RemoveAll(match);
        }

        void IDailyReportUnknownClusterCollection.AddRange(System.Collections.Generic.IEnumerable<IEventDataUnknown> collection)
        {
            base.AddRange(collection);
        }
    }
}
