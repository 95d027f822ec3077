using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

namespace BL.Reports.AdlProDayStoryReport
{
    public partial class AdlProDayStoryReportBuilder
    {
        #region Report Raw Data

        /// <summary>
        /// Turns what was read for the report (clusters, unknown clusters, lost periods, out-of-home periods)
        /// into the report's raw data: clusters merged and shaped by the activity rules, clusters too short
        /// to count set aside as unused, the activity still in progress added, and nothing shown as an
        /// activity while the data was lost or the resident was out of home.
        /// </summary>
        private void CalculateReportRawData()
        {
            // Clusters of the same logical activity are merged first, then those sharing an
            // association id.
            MergeOverlappingClustersByLogicalActivity();
            MergeOverlappingClustersByAssociationId();
            SaveToFile("merged");

            TrimByAddionalConfiguration();
            CalculateMealActivity();
            CalculateShowerActivityClusters();
            // This runs after merging and the meal and shower steps, so the minimum-duration check
            // sees clusters in their final shape.
            MoveClustersBelowMinimumDurationToUnused();
            SaveToFile("activities");

            // The in-progress cluster is added only after short clusters were moved, so it is not
            // subject to that check.
            ClaculateClusterInProgress();
            TrimLostPeriods();

            // The casts need these fields to hold List instances, because the trimming below
            // changes the lists in place.
            var lostPeriods = (List<IEventDataLost>)_reportDataLostCollection;
            var outOfHomePeriods = (List<IEventDataOutOfHome>)_reportOutOfHomeList;

            // clusters wholly inside a lost or out-of-home period go to the unused clusters, the rest are cut around it
            TrimAndRemoveItemsFromListByList((List<IClusterData>)_reportClusterList, lostPeriods);
            TrimAndRemoveItemsFromListByList((List<IClusterData>)_reportClusterList, outOfHomePeriods);
            TrimAndRemoveItemsFromListByList((List<IEventDataUnknown>)_unknownClusterList, lostPeriods);
            TrimAndRemoveItemsFromListByList((List<IEventDataUnknown>)_unknownClusterList, outOfHomePeriods);
            SaveToFile("trimmed");
        }

        /// <summary>
        /// A cluster shorter than its device's minimal duration is not an activity of the report; it stays
        /// among the unused clusters (shown as not passing the threshold, or filling an otherwise empty time cell).
        /// </summary>
        private void MoveClustersBelowMinimumDurationToUnused()
        {
            var shortClusters = _reportClusterList.Where(o => !o.IsWithinMinimumDurationRequierment).ToList();

            _unUsedClusterList.AddRange(shortClusters);
            // Removes exactly the short clusters copied above, so each one ends up in the unused
            // list and not in both.
            _reportClusterList.RemoveAll(shortClusters.Contains);
        }

        /// <summary>
        /// Out-of-home periods found from a front door before the report's start, or lasting past its end,
        /// are cut to the report's dates; those wholly outside them are dropped.
        /// </summary>
        private void UpdateOutofHomeByReportDatesRange()
        {
            // Periods wholly outside the report's dates are removed before clamping, so none is
            // clamped into a zero-length period. Example: a period ending exactly at the from date
            // is removed.
            _reportOutOfHomeList.RemoveAll(o =>
                o.StartTime >= _reportTillDate ||
                (o.EndTime.HasValue && o.EndTime.Value <= _reportFromDate));

            foreach (var outOfHome in _reportOutOfHomeList)
            {
                if (outOfHome.StartTime < _reportFromDate)
                {
                    outOfHome.StartTime = _reportFromDate;
                }

                // A period with no end is treated as lasting until the report's end.
                if (!outOfHome.EndTime.HasValue || outOfHome.EndTime.Value > _reportTillDate)
                {
                    outOfHome.EndTime = _reportTillDate;
                }
            }
        }

        #endregion
    }
}
