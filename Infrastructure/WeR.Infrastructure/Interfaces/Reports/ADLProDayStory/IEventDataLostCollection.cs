/*
 * A list of data-lost periods with List<T>-shaped RemoveAll and AddRange for bulk filtering and
 * merging.
 */
using System;
using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IEventDataLostCollection : IList<IEventDataLost>
    {
        int RemoveAll(Predicate<IEventDataLost> match);
        void AddRange(IEnumerable<IEventDataLost> collection);
    }
}
