using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// Where a batch job stands and the events it rests on.
    /// </summary>
    public class BatchFileStateDataConditionMatchResult
    {
        public BatchFileStateDataConditionMatchResultTypesEnum Status { get; set; }

        public List<BatchFileStateDataItem> Items { get; set; } = new List<BatchFileStateDataItem>();
    }
}
