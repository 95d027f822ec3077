/*
 * A cluster list with List<T>-shaped RemoveAll and AddRange for bulk filtering and merging.
 */
using System;
using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IDailyReportClusterCollection : IList<IClusterData>
    {
        int RemoveAll(Predicate<IClusterData> match);
        void AddRange(IEnumerable<IClusterData> collection);
    }
}
