/*
 * A cluster of activity that extends event data with a minimum duration in minutes, ISpan, an
 * optional association id, and the original start and optional end.
 */
using System;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IClusterData : IEventData
    {
        int MinmumDurationMinute { get; set; }
        /// <summary>
        /// Get-only, so the implementation derives it instead of storing a set value.
        /// </summary>
        bool IsWithinMinimumDurationRequierment { get; }
        double ISpan { get; set; }
        Guid? AssociationId { get; set; }
        DateTime OriginalStartTime { get; set; }
        DateTime? OriginalEndTime { get; set; }
        IClusterData CloneClusterData();
        void LoadCluster(IEventData origin, int minmumDurationMinute, double ispan);
    }
}
