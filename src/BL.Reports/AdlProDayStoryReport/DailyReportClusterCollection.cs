/*
 * A List<IClusterData> exposed as IDailyReportClusterCollection, whose RemoveAll and AddRange are
 * implemented explicitly and forward straight to the base list.
 */
using System.Collections.Generic;
using WeR.Infrastructure;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;
using System;

#pragma warning disable 1591 // disables warnings about missing comments in visibility tags

namespace BL.Reports.AdlProDayStoryReport
{
    public class DailyReportClusterCollection : System.Collections.Generic.List<IClusterData>, IDailyReportClusterCollection
    {
        /// <summary>
        /// This interface version is reached only through an IDailyReportClusterCollection
        /// reference and returns the number of items removed.
        /// </summary>
        int IDailyReportClusterCollection.RemoveAll(Predicate<IClusterData> match)
        {
            return base.RemoveAll(match);
        }

        void IDailyReportClusterCollection.AddRange(System.Collections.Generic.IEnumerable<IClusterData> collection)
        {
            base.AddRange(collection);
        }
    }
}
