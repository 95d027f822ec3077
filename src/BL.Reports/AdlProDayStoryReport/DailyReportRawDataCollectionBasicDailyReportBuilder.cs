/*
 * Turns one day of raw activity data into a report with one row per logical activity and a list of
 * missing-information periods. Build groups the raw clusters and out-of-home records by activity.
 * Each group is merged into continuous durations, edge-trimmed against half-hour slots and written
 * into a 48-cell row. FillEmptySpans then fills slots that no row covers: it uses an unused
 * cluster if one overlaps, or else records a new unknown period. BuildMissingData must run last,
 * because it reads the unknown periods and the visible durations that the earlier steps collected
 * in the shared _visibleClusters list.
 */
using MvcAdlApi.NewCode.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Configuration;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Extenders;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

namespace BL.Reports.AdlProDayStoryReport
{
    /// <summary>
    /// Builds the calculated daily report through Build; every other member is a helper called from
    /// that entry point.
    /// </summary>
    public class DailyReportRawDataCollectionBasicDailyReportBuilder : IAdlProDailyReportRawDataCollectionReportBuilder
    {
        /// <summary>
        /// Slot size, slot count and edge tolerance are read once, when the builder is constructed,
        /// and used by every step.
        /// </summary>
        readonly DailyReportRawDataCollectionBasicDailyReportParameters _parameters = new DailyReportRawDataCollectionBasicDailyReportParameters();
        /// <summary>
        /// Collects every duration placed in a row, from both the grouped activities and the filled
        /// slots, so BuildMissingData can find the activity that ended just before a gap. Nothing
        /// in this class clears it.
        /// </summary>
        List<DailyReportActivityDuration> _visibleClusters = new List<DailyReportActivityDuration>();
        /// <summary>
        /// The result is cast with 'as', so Build returns null if T is not a type that
        /// DailyReportDataCalculated can be assigned to.
        /// </summary>
        public T Build<T>(IDailyReportRawData dailyReportRawDataCollection) where T : class, IDailyReportDataCalculatedBase
        {
            var dailyReportDataCollection = new DailyReportDataCalculated();

            // Sleep clusters are left out of this grouping, so sleep can only reach the report
            // through the unused-cluster path in FillEmptySpans.
            var activitesByType = this.GetEventsByActivityType(dailyReportRawDataCollection);

            foreach (var activity in activitesByType)
            {
                var dailyReportByActovityType = BuldDailyReportDataForActivityType(activity.Key, activity.Value, dailyReportRawDataCollection.ReportFromDate, dailyReportRawDataCollection.ReportTillDate);

                // Rows whose duration inside the report range comes to zero or less are dropped,
                // so an activity that lies wholly outside the range gets no row.
                if (dailyReportByActovityType.Duration > 0)
                {
                    dailyReportDataCollection.ReportClusterData.Add(dailyReportByActovityType);
                }
            }

            // Must run after all rows exist, because a slot counts as empty only when no row has
            // text in that cell.
            this.FillEmptySpans(dailyReportDataCollection.ReportClusterData, dailyReportRawDataCollection);

            // Runs after FillEmptySpans, because that step adds unknown periods and visible
            // durations that the missing list depends on.
            dailyReportDataCollection.MissingInformation.AddRange(BuildMissingData(dailyReportRawDataCollection));

            return dailyReportDataCollection as T;
        }

        /// <summary>
        /// Finds the half-hour cells that no row covers, up to the report end time. Each gap is
        /// filled from an unused cluster if one overlaps it; otherwise, unless a data-lost or
        /// unknown period already covers it, a new unknown period is added to the raw data.
        /// </summary>
        private void FillEmptySpans(IList<IDailyReportData> reportClusterData, IDailyReportRawData dailyReportRawData)
        {
            var emptySpans = new List<int>();
            bool isEmptyInList = false;

            // Counts the slots up to and including the one that holds ReportTillDate. A till time
            // of 23:59 gives 1439/30 = 47, so indexes 0 to 47 are checked; 12:00 gives 720/30 =
            // 24, so indexes 0 to 24.
            for (var i = 0; i < 1 + ((dailyReportRawData.ReportTillDate.TimeOfDay.Hours * 60) + dailyReportRawData.ReportTillDate.TimeOfDay.Minutes) / _parameters.NumOfMinutesInSingleTimeSlot; i++)
            {
                isEmptyInList = false;
                // With no rows at all, every slot up to the end time is treated as empty.
                if (!reportClusterData.Any())
                {
                    isEmptyInList = true;
                }
                else
                {
                    foreach (var reportCluster in reportClusterData)
                    {
                        // One non-blank cell in any row is enough to mark the slot as used and
                        // stop scanning.
                        if (String.IsNullOrWhiteSpace(reportCluster.TimeCellArray[i]))
                        {
                            isEmptyInList = true;
                        }
                        else
                        {
                            isEmptyInList = false;
                            break;
                        }
                    }
                }

                if (isEmptyInList)
                {
                    emptySpans.Add(i);
                }
            }

            // Rows added inside this loop do not change the emptySpans list, which was fixed
            // above.
            foreach (var emptySpan in emptySpans)
            {
                // Slot 3 with a report start of 00:00 gives 01:30:00 to 01:59:59. The end is one
                // second short so that neighbouring slots never overlap.
                DateTime slotStartDate = dailyReportRawData.ReportFromDate.AddMinutes(emptySpan * 30);
                DateTime slotEndDate = dailyReportRawData.ReportFromDate.AddMinutes((emptySpan + 1) * 30).AddSeconds(-1);

                // Overlap here means the period starts in the slot, ends in the slot, or spans the
                // whole slot. Under C# lifted comparison, a null EndTime makes every test that
                // uses it false.
                if (!dailyReportRawData.DataLostPeriods.Any
                (o =>
                    (((o.StartTime >= slotStartDate) && (o.StartTime <= slotEndDate)) ||
                    (o.EndTime >= slotStartDate && o.EndTime <= slotEndDate)) ||
                    (o.StartTime <= slotStartDate && o.EndTime >= slotEndDate)
                ))
                {
                    // Takes the earliest overlapping unused cluster by original start time and
                    // skips clusters whose activity is Unknown. Only one cluster is used for each
                    // empty slot.
                    var unUsedCluster = dailyReportRawData.UnusedClusters.Where(o =>
                                                                                    o.LogicalActivity != LogicalActivityTypesEnum.Unknown
                                                                                    &&
                                                                                    ((o.OriginalStartTime >= slotStartDate && o.OriginalStartTime <= slotEndDate) ||
                                                                                    (o.OriginalEndTime >= slotStartDate && o.OriginalEndTime <= slotEndDate) ||
                                                                                    (o.OriginalStartTime <= slotStartDate && o.OriginalEndTime >= slotEndDate))
                                                                                ).OrderBy(o => o.OriginalStartTime).FirstOrDefault();

                    if (unUsedCluster != null)
                    {
                        // The calculated start and end become the trimmed bounds, and .Value
                        // throws if either end is null.
                        var newActivityDuration = new DailyReportActivityDuration(unUsedCluster.StartTime,
                                                                                    unUsedCluster.EndTime.Value, 
                                                                                    unUsedCluster.StartTimeCalculated,
                                                                                    unUsedCluster.EndTimeCalculated.Value,
                                                                                    unUsedCluster.LogicalLocation);

                        // Relabels the raw cluster itself, so both the row lookup and any new row
                        // use Sleep_Unconfirmed rather than Sleep.
                        if (unUsedCluster.LogicalActivity == LogicalActivityTypesEnum.Sleep)
                        {
                            unUsedCluster.LogicalActivity = LogicalActivityTypesEnum.Sleep_Unconfirmed;
                        }
                                                                                   
                        var reportActivityByType = reportClusterData.FirstOrDefault(o => o.LogicalActivityType == unUsedCluster.LogicalActivity);

                        if (reportActivityByType != null)
                        {
                            // Writes only this one empty cell, even when the cluster spans more
                            // slots. The hours clipped to the report range are added to the row
                            // total.
                            reportActivityByType.TimeCellArray[emptySpan] = newActivityDuration.ToReportDisplayTimeString();
                            reportActivityByType.Duration += newActivityDuration.CalcDurationByDates(dailyReportRawData.ReportFromDate, dailyReportRawData.ReportTillDate).TotalHours;

                            this._visibleClusters.Add(newActivityDuration);
                        }
                        else
                        {
                            // Building a new row also registers its durations in _visibleClusters
                            // and lays out every slot they cover, not just this one.
                            var newVisibleReportActivity = BuldDailyReportDataForActivityType(unUsedCluster.LogicalActivity,
                                                                                            new List<IEventData>() { unUsedCluster },
                                                                                            dailyReportRawData.ReportFromDate,
                                                                                            dailyReportRawData.ReportTillDate);
                            reportClusterData.Add(newVisibleReportActivity);
                        }
                    }
                    else if (!dailyReportRawData.UnkonwnClusters.Any(o => (((o.StartTime >= slotStartDate) && (o.StartTime <= slotEndDate)) ||
                                                                            (o.EndTime >= slotStartDate && o.EndTime <= slotEndDate)) ||
                                                                            (o.StartTime <= slotStartDate && o.EndTime >= slotEndDate))
                    )
                    {
                        // The three lookups below feed the fallback chain for
                        // PreviousLogicalActivity, which is tried in this order: the latest report
                        // activity, then the latest data-lost period ending by the slot end, then
                        // any out-of-home record, and finally None.
                        var dataLostYet = dailyReportRawData.DataLostPeriods.Where(o =>
                        o.EndTime <= slotEndDate).OrderByDescending(o => o.EndTime).FirstOrDefault();

                        var OutOfHomeActyvity = dailyReportRawData.OutOfHomeRecords.Where(o => o.EndTime <= slotEndDate)
                                                                                .OrderByDescending(o => o.EndTime)
                                                                                .FirstOrDefault();

                        // Picks the report activity with the latest start, ties broken by the
                        // latest end, among those that start at or before the slot end or end by
                        // it.
                        var lastVisibleReportActivity = dailyReportRawData.ReportActivityList.Where(o => o.StartTime <= slotEndDate ||
                                                                                                        ((o.EndTime != null && o.EndTime <= slotEndDate)))
                                                                                .OrderByDescending(o => o.StartTime).ThenByDescending(o => o.EndTime)
                                                                                .FirstOrDefault();
                        
                        // Each empty slot adds its own unknown period. Later slots check against
                        // these additions too, and ReCalculateUnknownClusters joins adjacent ones
                        // afterwards.
                        dailyReportRawData.UnkonwnClusters.Add(new EventDataUnknown
                        {
                            StartTime = slotStartDate,
                            EndTime = slotEndDate,
                            PreviousLogicalActivity =
                            lastVisibleReportActivity != null ? lastVisibleReportActivity.LogicalActivity == LogicalActivityTypesEnum.Sleep ? LogicalActivityTypesEnum.Sleep_Unconfirmed : lastVisibleReportActivity.LogicalActivity
                            : dataLostYet != null ? dataLostYet.PreviousLogicalActivity == LogicalActivityTypesEnum.Sleep ? LogicalActivityTypesEnum.Sleep_Unconfirmed : dataLostYet.PreviousLogicalActivity
                            : OutOfHomeActyvity != null ? LogicalActivityTypesEnum.OutOfHome
                            : LogicalActivityTypesEnum.None
                        });

                    }
                }
            }
        }

        /// <summary>
        /// Out-of-home records are converted to event data and joined with the non-sleep clusters.
        /// Union drops items that are equal under the default comparer. Each group holds the
        /// results of Clone, and each list is sorted newest first.
        /// </summary>
        private Dictionary<LogicalActivityTypesEnum, List<IEventData>> GetEventsByActivityType(IDailyReportRawData dailyReportRawDataCollection)
        {
            var allClusters = dailyReportRawDataCollection.Clusters
                                                            .Where(o => o.LogicalActivity != LogicalActivityTypesEnum.Sleep);

            return dailyReportRawDataCollection.OutOfHomeRecords.Select(o => o.ConvertToEventData()).Union(allClusters)
                                .GroupBy(o => o.LogicalActivity, o => o.Clone() as IEventData)
                                .ToDictionary(
                                    x => x.Key,
                                    x => x.ToList().OrderByDescending(o => o.StartTime).ToList()
                                );
        }

        /// <summary>
        /// Produces one report row for an activity. It merges the events, applies the edge rules,
        /// sums the hours inside the report range, fills the slot cells, and adds the durations to
        /// _visibleClusters.
        /// </summary>
        private DailyReportData BuldDailyReportDataForActivityType(LogicalActivityTypesEnum actvtType,
                                                                    List<IEventData> activities,
                                                                    DateTime reportFromDate,
                                                                    DateTime reportTillDate)
        {
            var fromDate = reportFromDate;
            var tillDate = reportTillDate;

            var dailyReportData = new DailyReportData()
            {
                LogicalActivityType = actvtType,
            };

            var activityDurations = BuildActivityDurations(activities);

            UpdateActivityDurationsByRules(activityDurations, fromDate, tillDate);

            // Uses the raw start and end clipped to the report range, not the trimmed times, so
            // slot trimming does not change the reported hours.
            dailyReportData.Duration = activityDurations.Sum(o => o.CalcDurationByDates(fromDate, tillDate).TotalHours);
            dailyReportData.TimeCellArray = BuildTimeCellArray(activityDurations, fromDate, tillDate);
            this._visibleClusters.AddRange(activityDurations);

            return dailyReportData;
        }

        /// <summary>
        /// Merges events that overlap or touch into continuous durations. For example, 08:00–08:40
        /// and 08:35–09:10 become 08:00–09:10, while a later event at 10:00–10:20 starts a new
        /// duration.
        /// </summary>
        private List<DailyReportActivityDuration> BuildActivityDurations(List<IEventData> activities)
        {
            List<DailyReportActivityDuration> dailyReportActivityDurations = new List<DailyReportActivityDuration>();

            DailyReportActivityDuration duration = null;

            // Sorts ascending here, because the merge assumes each event starts no earlier than
            // the previous one.
            foreach (var activity in activities.OrderBy(o => o.StartTime))
            {

                if (duration == null)
                    duration = new DailyReportActivityDuration(activity.StartTime, activity.EndTime.Value, activity.StartTimeCalculated, activity.EndTimeCalculated.Value, activity.LogicalLocation);
                else
                {
                    // The current end is compared with the next event's calculated start. On
                    // overlap, the end (and trimmed end) moves out to the event's calculated end,
                    // so IsTrimmedEnd becomes false for the merged duration.
                    if (duration.EndTime >= activity.StartTimeCalculated)
                    {
                        if (duration.EndTime < activity.EndTimeCalculated.Value)
                        {
                            duration.EndTime = activity.EndTimeCalculated.Value;
                            duration.EndTimeTrimmed = duration.EndTime;
                        }
                        continue;
                    }

                    // An event that starts after the current end but whose calculated end is not
                    // later than it is skipped without opening a new duration.
                    if (duration.EndTime < activity.EndTimeCalculated.Value)
                    {
                        dailyReportActivityDurations.Add(duration);
                        duration = new DailyReportActivityDuration(activity.StartTime, activity.EndTime.Value, activity.StartTimeCalculated, activity.EndTimeCalculated.Value, activity.LogicalLocation);
                    }
                }

            }

            // The last open duration is added only here, after the loop; an empty input returns an
            // empty list.
            if (duration != null)
                dailyReportActivityDurations.Add(duration);

            return dailyReportActivityDurations;
        }

        /// <summary>
        /// Moves the trimmed bounds so a duration does not claim a half-hour cell it barely
        /// touches. It then removes durations that end up empty or that only graze the report start
        /// or end. Examples use the default edge of 4 minutes.
        /// </summary>
        private void UpdateActivityDurationsByRules(List<DailyReportActivityDuration> activityDurations, DateTime reportFromDate, DateTime reportTillDate)
        {
            var fromDate = reportFromDate;
            var tillDate = reportTillDate;

            foreach (var duration in activityDurations)
            {

                // Short durations, up to 8 minutes, that cross one slot boundary are kept in
                // whichever slot holds more of their minutes.
                if ((duration.EndTimeTrimmed - duration.StartTimeTrimmed).TotalMinutes <= (_parameters.MinimumMinutesDurationInCellEdge * 2))
                {
                    // These are minute-of-day slot indexes; the date is ignored.
                    var startSlotIndx = (duration.StartTimeTrimmed.Hour * 60 + duration.StartTimeTrimmed.Minute) / _parameters.NumOfMinutesInSingleTimeSlot;
                    var endSlotIndx = (duration.EndTimeTrimmed.Hour * 60 + duration.EndTimeTrimmed.Minute) / _parameters.NumOfMinutesInSingleTimeSlot;
                    if (startSlotIndx != endSlotIndx)
                    {
                        var startMinutesInsid = duration.StartTimeTrimmed.Minute % _parameters.NumOfMinutesInSingleTimeSlot;
                        var endMinutesInsid = duration.EndTimeTrimmed.Minute % _parameters.NumOfMinutesInSingleTimeSlot;
                        var startMinutesForSlot = _parameters.NumOfMinutesInSingleTimeSlot - startMinutesInsid;
                        var endMinutesForSlot = endMinutesInsid;

                        // 09:28–09:34 has 2 minutes before the boundary and 4 after, so the start
                        // moves to 09:30. 09:27–09:33 is a 3–3 tie, so the end moves back to
                        // 09:30.
                        if (endMinutesForSlot > startMinutesForSlot)
                            duration.StartTimeTrimmed = duration.StartTimeTrimmed.AddMinutes(_parameters.NumOfMinutesInSingleTimeSlot - startMinutesInsid);
                        else
                            duration.EndTimeTrimmed = duration.EndTimeTrimmed.AddMinutes(-endMinutesInsid);
                    }
                }
                else
                {
                    // Only starts inside the report range are moved. A start past minute 26 of a
                    // slot is pushed to the next boundary, so 09:27:45 becomes 09:30:45 because
                    // seconds are kept.
                    if (duration.StartTimeTrimmed >= fromDate)
                    {
                        var startMinutesInsid = duration.StartTimeTrimmed.Minute % _parameters.NumOfMinutesInSingleTimeSlot;

                        if (startMinutesInsid > (_parameters.NumOfMinutesInSingleTimeSlot - _parameters.MinimumMinutesDurationInCellEdge))
                        {
                            duration.StartTimeTrimmed = duration.StartTimeTrimmed.AddMinutes(_parameters.NumOfMinutesInSingleTimeSlot - startMinutesInsid);
                        }
                    }

                    // Only ends inside the report range are moved. An end fewer than 4 minutes
                    // into a slot is pulled back to the boundary, so 10:02 becomes 10:00.
                    if (duration.EndTimeTrimmed <= tillDate)
                    {
                        var endMinutesInsid = duration.EndTimeTrimmed.Minute % _parameters.NumOfMinutesInSingleTimeSlot;
                        if (endMinutesInsid < _parameters.MinimumMinutesDurationInCellEdge)
                        {
                            duration.EndTimeTrimmed = duration.EndTimeTrimmed.AddMinutes(-endMinutesInsid);
                        }
                    }
                }


            }

            //filter short durations by rule
            var emptyDurations = activityDurations.Where(o => (!o.IsTrimmedEnd() || !o.IsTrimmedStart()) && (o.EndTimeTrimmed - o.StartTimeTrimmed).TotalMinutes <= 0).ToList();
            // The removal test is zero or negative trimmed length, and a duration is kept when
            // both of its ends were moved.
            activityDurations.RemoveAll(duration => emptyDurations.Contains(duration));

            // Drops a duration that began at or before the report start and whose trimmed end is
            // under the edge minutes past it. For example, 23:50 the day before to 00:03 is
            // dropped.
            var durationsToShotInStart = activityDurations.Where(o => o.StartTime <= reportFromDate && (o.EndTimeTrimmed - reportFromDate).TotalMinutes < _parameters.MinimumMinutesDurationInCellEdge).ToList();
            activityDurations.RemoveAll(duration => durationsToShotInStart.Contains(duration));

            // Drops a duration that runs to or past the report end and whose trimmed start is
            // under the edge minutes before it.
            var durationsToShotInEnd = activityDurations.Where(o => o.EndTime >= reportTillDate && (reportTillDate - o.StartTimeTrimmed).TotalMinutes < _parameters.MinimumMinutesDurationInCellEdge).ToList();
            activityDurations.RemoveAll(duration => durationsToShotInEnd.Contains(duration));
        }

        /// <summary>
        /// Returns TotalNumOfTimeSlots cells, with null where no duration falls. When durations
        /// share a slot, the later one in the list overwrites the cell.
        /// </summary>
        private string[] BuildTimeCellArray(List<DailyReportActivityDuration> activityDurations, DateTime reportFromDate, DateTime reportTillDate)
        {
            var timeScopesArray = default(string[]);

            List<string> timeScopes = new List<string>();
            timeScopes.AddRange(new string[_parameters.TotalNumOfTimeSlots]);

            foreach (var activtDuration in activityDurations)
            {
                // Each covered cell shows the untrimmed times as "HH:mm - HH:mm", so the cell text
                // can differ from the slot bounds.
                foreach (var timeIndex in activtDuration.GetTimeSlotIndexes(_parameters.NumOfMinutesInSingleTimeSlot, reportFromDate, reportTillDate))
                {
                    timeScopes[timeIndex] = activtDuration.ToReportDisplayTimeString();
                }
            }

            timeScopesArray = timeScopes.ToArray();

            return timeScopesArray;
        }

        /// <summary>
        /// Merges the unknown periods first. It then lists data-lost and unknown periods as missing
        /// entries, and finally replaces each entry's previous activity with the location of the
        /// latest visible duration that ended before it.
        /// </summary>
        private List<IDailyReportMissingInformation> BuildMissingData(IDailyReportRawData dailyReportRawDataCollection)
        {
            ReCalculateUnknownClusters(dailyReportRawDataCollection);

            var missingList = new List<IDailyReportMissingInformation>();

            if (dailyReportRawDataCollection.DataLostPeriods.Any())
            {
                // InternetConnectionFailure maps to InternetConnectionLost and
                // SensorMissingInformation maps to LessThan5; every other row type becomes
                // DataLost. EndTime.Value throws if a period has no end.
                missingList.AddRange(dailyReportRawDataCollection.DataLostPeriods.Select(
                    o => new DailyReportMissingInformation
                    {
                        Reason = o.RowType == DataLostPeriodTypes.InternetConnectionFailure ? DailyReportMissingInformationTypes.InternetConnectionLost :
                                 o.RowType == DataLostPeriodTypes.SensorMissingInformation ? DailyReportMissingInformationTypes.LessThan5 :
                                                                                           DailyReportMissingInformationTypes.DataLost,
                        StartTime = o.StartTime.RemoveMilliseconds(),
                        EndTime = o.EndTime.Value.RemoveMilliseconds(),
                        PreviousActivity = new DailyReportPreviousActivity() { ActivityType = o.PreviousLogicalLocation }
                    }));
            }

            if (dailyReportRawDataCollection.UnkonwnClusters.Any())
            {
                // Every unknown period is reported with the reason NoInformation.
                missingList.AddRange(dailyReportRawDataCollection.UnkonwnClusters.Select(
                    o => new DailyReportMissingInformation
                    {
                        Reason = DailyReportMissingInformationTypes.NoInformation,
                        StartTime = o.StartTime.RemoveMilliseconds(),
                        EndTime = o.EndTime.Value.RemoveMilliseconds(),
                        PreviousActivity = new DailyReportPreviousActivity() { ActivityType = o.PreviousLogicalLocation }
                    }));
            }

            // Applied to data-lost and unknown entries alike, this keeps the stored
            // PreviousLogicalLocation only when no visible duration ended at or before the entry's
            // start.
            foreach (var missing in missingList)
            {
                var previousVisibleActivity = this._visibleClusters.Where(o => o.EndTime <= missing.StartTime).OrderByDescending(o => o.EndTime).FirstOrDefault();
                if (previousVisibleActivity != null)
                    missing.PreviousActivity.ActivityType = previousVisibleActivity.LogicalLocation;
            }

            return missingList;
        }

        /// <summary>
        /// Joins runs of unknown periods, sorted by start, that share a PreviousLogicalLocation and
        /// follow each other within one second. For example, 09:00:00–09:29:59 and
        /// 09:30:00–09:59:59 become 09:00:00–09:59:59. The collection is rewritten in place.
        /// </summary>
        private static void ReCalculateUnknownClusters(IDailyReportRawData dailyReportRawDataCollection)
        {
            var unknownClusters = dailyReportRawDataCollection.UnkonwnClusters.OrderBy(o => o.StartTime).ToList();

            if (!unknownClusters.Any())
                return;

            List<List<IEventDataUnknown>> groupingUnknownList = new List<List<IEventDataUnknown>>();
            List<IEventDataUnknown> unknownGroup = null;

            foreach (var unknown in unknownClusters)
            {
                if (unknownGroup == null)
                {
                    unknownGroup = new List<IEventDataUnknown>();
                    unknownGroup.Add(unknown);
                }
                else
                {
                    // A negative difference, where the periods overlap, also passes the one-second
                    // test below.
                    var diff = (unknown.StartTime - unknownGroup.Last().EndTime.Value).TotalSeconds;
                    if ((unknownGroup.Last().PreviousLogicalLocation == unknown.PreviousLogicalLocation) && (diff <= 1))
                    {
                        unknownGroup.Add(unknown);
                    }
                    else
                    {
                        groupingUnknownList.Add(unknownGroup);
                        unknownGroup = new List<IEventDataUnknown>();
                        unknownGroup.Add(unknown);
                    }
                }
            }

            if (unknownGroup != null)
                groupingUnknownList.Add(unknownGroup);

            if (groupingUnknownList.Any())
            {
                // The collection is emptied and refilled with one item per group, so callers
                // holding this collection see the merged result.
                dailyReportRawDataCollection.UnkonwnClusters.Clear();

                foreach (var groupList in groupingUnknownList)
                {
                    // Reuses the group's first object and stretches its EndTime to the group's
                    // last end; the other objects are discarded.
                    var reCalculatedUnknown = groupList.First();
                    reCalculatedUnknown.EndTime = groupList.Last().EndTime;
                    dailyReportRawDataCollection.UnkonwnClusters.Add(reCalculatedUnknown);
                }
            }
        }

        /// <summary>
        /// 48 slots of 30 minutes cover the 1440 minutes of one day. The edge tolerance comes from
        /// configuration and defaults to 4.
        /// </summary>
        private class DailyReportRawDataCollectionBasicDailyReportParameters
        {
            public DailyReportRawDataCollectionBasicDailyReportParameters()
            {
                this.MinimumMinutesDurationInCellEdge = Config.GetSettingByKey<int>("MinimumMinutesDurationInTimeCellEdge", 4);
                this.NumOfMinutesInSingleTimeSlot = 30;
                this.TotalNumOfTimeSlots = 48;
            }
            public int MinimumMinutesDurationInCellEdge { get; set; }
            public int NumOfMinutesInSingleTimeSlot { get; set; }
            public int TotalNumOfTimeSlots { get; set; }
        }

        /// <summary>
        /// Holds one merged span with its raw bounds, which are used for hours and display text,
        /// and its trimmed bounds, which decide which cells it fills.
        /// </summary>
        private class DailyReportActivityDuration
        {
            public DailyReportActivityDuration(DateTime startTime, DateTime endTime, DateTime startTimeTrimmed, DateTime endTimeTrimmed, ActvtTypes logicalLocation)
            {
                this.LogicalLocation = logicalLocation;
                this.StartTime = startTime;
                this.EndTime = endTime;
                this.StartTimeTrimmed = startTimeTrimmed;
                this.EndTimeTrimmed = endTimeTrimmed;
            }

            public ActvtTypes LogicalLocation { get; set; }
            public DateTime StartTime { get; set; }
            public DateTime EndTime { get; set; }
            public DateTime StartTimeTrimmed { get; set; }
            public DateTime EndTimeTrimmed { get; set; }

            public string ToReportDisplayTimeString()
            {
                return String.Format("{0} - {1}", this.StartTime.ToString("HH:mm"), this.EndTime.ToString("HH:mm"));
            }

            public bool IsTrimmedStart()
            {
                return StartTimeTrimmed != StartTime;
            }

            public bool IsTrimmedEnd()
            {
                return EndTimeTrimmed != EndTime;
            }

            /// <summary>
            /// Clips the raw span to the range. For example, 23:30 the day before to 00:45, with a
            /// range starting at 00:00, gives 45 minutes. A span wholly outside the range gives a
            /// negative result.
            /// </summary>
            public TimeSpan CalcDurationByDates(DateTime fromDate, DateTime tillDate)
            {
                var startTime = StartTime >= fromDate ? StartTime : fromDate;
                var endTime = EndTime <= tillDate ? EndTime : tillDate;

                return endTime - startTime;
            }

            /// <summary>
            /// Maps the trimmed span, clipped to the range, onto slot indexes by minute of day.
            /// </summary>
            public List<int> GetTimeSlotIndexes(int numOfMinutesInSingleTimeSlot, DateTime fromDate, DateTime tillDate)
            {
                int from, to;
                // A start before the range begins at slot 0. An end after the range uses the slot
                // of tillDate.
                from = this.StartTimeTrimmed >= fromDate ? GetDoubleRounded(this.StartTimeTrimmed.TimeOfDay.TotalMinutes / numOfMinutesInSingleTimeSlot) : 0;
                to = (this.EndTimeTrimmed <= tillDate) ? GetDoubleRounded(this.EndTimeTrimmed.TimeOfDay.TotalMinutes / numOfMinutesInSingleTimeSlot) : GetDoubleRounded(tillDate.TimeOfDay.TotalMinutes / numOfMinutesInSingleTimeSlot);

                // An end in the first minute of a slot does not claim that slot. For example,
                // 09:30–10:00 gives slots 19 to 20, and then 20 is dropped, leaving [19].
                if (GetDoubleRounded(((this.EndTimeTrimmed <= tillDate) ? this.EndTimeTrimmed : tillDate).TimeOfDay.TotalMinutes % numOfMinutesInSingleTimeSlot) <= 0)
                    to = to - 1;

                // When the trimmed start and end are the same boundary time, from is one more than
                // to, and the count of 0 yields an empty list.
                return new List<int>(Enumerable.Range(from, to - from + 1));
            }

            /// <summary>
            /// Floors rather than rounds, so 19.9 becomes 19.
            /// </summary>
            private int GetDoubleRounded(double value)
            {
                return Convert.ToInt32(Math.Floor(value));
            }
        }
    }
}
