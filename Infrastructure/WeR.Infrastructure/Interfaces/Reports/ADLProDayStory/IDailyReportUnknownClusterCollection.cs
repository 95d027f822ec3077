/*
 * A list of unknown-location events with List<T>-shaped RemoveAll and AddRange for bulk filtering
 * and merging.
 */
using System;
using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IDailyReportUnknownClusterCollection : IList<IEventDataUnknown>
    {
        int RemoveAll(Predicate<IEventDataUnknown> match);
        void AddRange(IEnumerable<IEventDataUnknown> collection);
    }
}
