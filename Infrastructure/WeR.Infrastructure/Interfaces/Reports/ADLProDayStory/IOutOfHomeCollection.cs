/*
 * A list of out-of-home periods with List<T>-shaped RemoveAll and AddRange for bulk filtering and
 * merging.
 */
using System;
using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IOutOfHomeCollection : IList<IEventDataOutOfHome>
    {
        int RemoveAll(Predicate<IEventDataOutOfHome> match);
        void AddRange(IEnumerable<IEventDataOutOfHome> collection);
    }
}
