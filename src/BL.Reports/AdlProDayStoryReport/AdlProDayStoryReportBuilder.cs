/*
 * Builds the raw data for one patient's day-story report on a panel over a date range. Build
 * stores the call's inputs in instance fields, loads activities, clusters, unknown clusters and
 * data-lost periods through the data-access layer, and gives any item without an end time the
 * report end. It then takes out-of-home periods either from stored rows or by deriving them from
 * gaps after front-door activity. The private steps read and change the same shared fields, so
 * Build must fill them before any step runs, and one instance serves one Build at a time.
 * BuildResult copies the final fields into a DailyReportRawData, and optional CSV dumps record the
 * state at the start and the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Configuration;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;
using WeR.Infrastructure.SystemParameters;
using MvcAdlApi.NewCode.Enum;
using LORRITOR.TimeZone;
using System.IO;
using System.Text;
using WeR.Infrastructure;
using WeR.Infrastructure.Interfaces.Reports;

namespace BL.Reports.AdlProDayStoryReport
{
    public partial class AdlProDayStoryReportBuilder : IAdlProDayStoryReportBuilder
    {
        #region Privates

        /// <summary>
        /// Per-call inputs and working collections, overwritten by each Build call and shared by
        /// every private step below.
        /// </summary>
        private int _panelId;
        private int _patientId;
        private DateTime _reportFromDate;
        private DateTime _reportTillDate;
        private IEnumerable<ActvtTypes> _deviceTypeFilter;
        private IActivityDeviceLogicConfigurationCollection _deviceLogicConfigurationList;
        private IPanelCombinedInstalltionCollection _panelCombinedRooms;
        /// <summary>
        /// Activities fetched over the report range widened on both sides by
        /// _minuteWindowForLatestFrontDoor, so it can hold entries before _reportFromDate and after
        /// _reportTillDate.
        /// </summary>
        private IDailyReportActivityCollection _reportActivtyList;
        private IDailyReportClusterCollection _reportClusterList;
        private IDailyReportUnknownClusterCollection _unknownClusterList;
        private IOutOfHomeCollection _reportOutOfHomeList;
        private IEventDataLostCollection _reportDataLostCollection;
        /// <summary>
        /// Despite its name, this holds panel-local time when the panel has a TimeZoneId (see
        /// FillValuesFromCpTbl), and it is compared with the local _reportTillDate.
        /// </summary>
        private DateTime? _lastActivityFileReceivedUtc;
        private int? _noActivityReportInterval;
        /// <summary>
        /// Collects clusters that TrimAndRemoveItemsFromListByList drops because a covering
        /// interval fully contains them; BuildResult reports them as UnusedClusters.
        /// </summary>
        private IDailyReportClusterCollection _unUsedClusterList;

        /// <summary>
        /// Minutes used both to widen the activity query window and as the gap after a front door
        /// that alone counts as out of home; 600 is the fallback passed to Config.
        /// </summary>
        private readonly int _minuteWindowForLatestFrontDoor =
            Config.GetSettingByKey("MinuteWindowForLatestFrontDoor", 600);

        /// <summary>
        /// Minutes cut from both ends of a front-door-to-front-door window before checking its
        /// activities, so movement right at the door is ignored.
        /// </summary>
        private readonly int _minuteOutOfHomeGracefulMargin =
            Config.GetSettingByKey("MinuteOutOfHomeGracefulMargin", 3);

        /// <summary>
        /// Shortest gap in minutes between a front door and the next front door (real or synthetic)
        /// that can become an out-of-home period.
        /// </summary>
        private readonly int _minuteOutOfHomeMinimalDuration =
            Config.GetSettingByKey("MinuteOutOfHomeMinimalDuration", 30);

        /// <summary>
        /// Count of distinct activities, gathered from adjacent pairs inside an out-of-home window,
        /// at which the window is rejected instead of reported.
        /// </summary>
        private readonly int _maxSuspiciousAdjacentActivities =
            Config.GetSettingByKey("MaxSuspiciousAdjacentActivities", 2);

        /// <summary>
        /// Two activities count as adjacent when their start times are at most this many minutes
        /// apart.
        /// </summary>
        private readonly int _minuteSpanOfAdjacentActivities =
            Config.GetSettingByKey("MinuteSpanOfAdjacentActivities", 10);
        
        /// <summary>
        /// Duration caps in minutes applied by TrimByAddionalConfiguration to BathroomEvent and
        /// BathroomEventBathroom clusters.
        /// </summary>
        private readonly int _minuteRestroomClusterMaxDuration = Config.GetSettingByKey("RestroomClusterMaxDuration", 30);
        private readonly int _minuteBathroomClusterMaxDuration = Config.GetSettingByKey("BathroomClusterMaxDuration", 60);
        /// <summary>
        /// When false, every SaveToFile overload returns at once and no debug CSV is written.
        /// </summary>
        private readonly bool _saveDayStoryCsvFiles = Config.GetSettingByKey("SaveDayStoryCsvFiles", false);

        /// <summary>
        /// Resolved from the IoC container when the instance is created, not injected through the
        /// constructor.
        /// </summary>
        private readonly ISystemParametersManager _systemParametersManager =
            IocManager.Instance.Resolve<ISystemParametersManager>();

        private readonly IAdlProDayStoryReportDataAccess _adlProDayStoryReportDataAccess;
        private readonly IPanelsDataManagerAdl _panelsDataManagerAdl;
        /// <summary>
        /// Set per Build call; true selects stored out-of-home rows and skips the bathroom duration
        /// caps, false derives out-of-home periods from front-door activity.
        /// </summary>
        private bool _isReportCalculatedByOohImprovedAndDataLostPeriods;

        #endregion

        #region Ctor

        public AdlProDayStoryReportBuilder(IAdlProDayStoryReportDataAccess adlProDayStoryReportDataAccess, IPanelsDataManagerAdl panelsDataManagerAdl)
        {
            _adlProDayStoryReportDataAccess = adlProDayStoryReportDataAccess;
            _panelsDataManagerAdl = panelsDataManagerAdl;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the date from which stored out-of-home data applies. When no definition is found
        /// or its value is blank, the default DateTime (MinValue) is returned, which is earlier
        /// than any report date, so Build then takes the stored-data path. A non-blank value that
        /// DateTime.Parse cannot read throws FormatException, and parsing follows the current
        /// culture.
        /// </summary>
        private DateTime? FillValueFromSystemParameterTable()
        {
            DateTime? parameterValue = null;
            var value = new DateTime();
            var systemParameterKey = new SystemParameterKey
            {
                CallerIdentifier = "default",
                CallerName = "default",
                ParameterKey = "FirstTimeOutOffHomeProDataUseEvent"
            };

            var searchParamsPatientSpecific = new SystemParameterData
            {
                SystemParameterKey = systemParameterKey
            };

            var patientSpecificDefenition =
                _systemParametersManager.LoadDefenition(searchParamsPatientSpecific).FirstOrDefault();

            if (patientSpecificDefenition != null &&
                !string.IsNullOrWhiteSpace(patientSpecificDefenition.Value))
            {
                value = DateTime.Parse(patientSpecificDefenition.Value);
            }

            parameterValue = value;

            return parameterValue;
        }

        /// <summary>
        /// Passes the lookup straight to the data-access layer.
        /// </summary>
        public int GetPanelIdByPatientId(int patientId)
        {
            return _adlProDayStoryReportDataAccess.GetPanelIdByPatientId(patientId);
        }

        /// <summary>
        /// Entry point that runs the whole pipeline in a fixed order. Open items are closed before
        /// anything reads EndTime.Value, the panel fields are filled before the in-progress and
        /// data-lost logic can use them, and out-of-home periods exist before
        /// CalculateReportRawData and UpdateOutofHomeByReportDatesRange run.
        /// </summary>
        public IDailyReportRawData Build(
            int patientId,
            int panelId,
            DateTime reportFromDate,
            DateTime reportTillDate,
            IEnumerable<ActvtTypes> deviceTypeFilter)
        {
            // A fresh collection per call, so unused clusters from an earlier Build on this
            // instance are not carried over.
            _unUsedClusterList = IocManager.Instance.Resolve<IDailyReportClusterCollection>();
            // Runs before the fields below are set, so the "origin" dump uses the patient, date
            // and cluster list still held from the previous Build call on this instance, or the
            // defaults on a new one.
            SaveToFile("origin");
            _panelId = panelId;
            _patientId = patientId;
            _reportFromDate = reportFromDate;
            _reportTillDate = reportTillDate;
            _deviceTypeFilter = deviceTypeFilter;
            // Starts empty for the derived path. The stored-data branch replaces it with the rows
            // read from the table.
            _reportOutOfHomeList = new OutOfHomeCollection();
            var oohImprovedReportDate = FillValueFromSystemParameterTable();
            // Example: with the parameter at 2020-01-10 and a report starting 2020-01-12, the
            // parameter is not later than the start, so the flag is true and stored out-of-home
            // rows are used.
            _isReportCalculatedByOohImprovedAndDataLostPeriods = !oohImprovedReportDate.HasValue ||
                                                                 oohImprovedReportDate.Value <= reportFromDate;

            _deviceLogicConfigurationList = _adlProDayStoryReportDataAccess.GetDeviceConfigurationForPanel(_panelId);
            _panelCombinedRooms = _adlProDayStoryReportDataAccess.GetPanelCombinedRooms(_panelId);
            // The window is widened by 600 minutes (default) on both sides, so CalculateOutOfHome
            // can find a front door shortly before the report starts and the activity that follows
            // one near the end.
            _reportActivtyList = _adlProDayStoryReportDataAccess.GetReportActivities(
                                                             _panelId,
                reportFromDate.AddMinutes(-_minuteWindowForLatestFrontDoor),
                reportTillDate.AddMinutes(_minuteWindowForLatestFrontDoor));

            _reportClusterList = _adlProDayStoryReportDataAccess.GetReportClusters(
                patientId,
                panelId,
                reportFromDate,
                reportTillDate,
                deviceTypeFilter);

            // The cast requires the returned collection to be a List<IClusterData> or a subclass;
            // any other type throws InvalidCastException. Open clusters get _reportTillDate as
            // their end, which the merge and split steps rely on.
            CloseOpenItems((List<IClusterData>)_reportClusterList);

            _unknownClusterList = _adlProDayStoryReportDataAccess.GetReportUnknownClusters(
                patientId,
                panelId,
                reportFromDate,
                reportTillDate);

            // Must run before the in-progress logic, which reads _lastActivityFileReceivedUtc and
            // _noActivityReportInterval.
            FillValuesFromCpTbl();

            _reportDataLostCollection = _adlProDayStoryReportDataAccess.GetDataLostPeriodRowsFromDB(
                panelId, 
                reportFromDate, 
                reportTillDate);
            
            // Data-lost periods that are still open are treated as lasting to the report end.
            CloseOpenItems((List<IEventDataLost>)_reportDataLostCollection);

            if (_isReportCalculatedByOohImprovedAndDataLostPeriods)
            {
                _reportOutOfHomeList =
                    _adlProDayStoryReportDataAccess.GetAllOOHDataFromTable(panelId, reportFromDate,
                        reportTillDate);
                // Stored out-of-home rows with no end also end at _reportTillDate.
                CloseOpenItems((List<IEventDataOutOfHome>)_reportOutOfHomeList);
            }
            else
            {
                // Only reached when the system parameter date is later than the report start.
                CalculateOutOfHome();
            }

            CalculateReportRawData();
            UpdateOutofHomeByReportDatesRange();
            return BuildResult();
        }

        /// <summary>
        /// Copies the panel's no-activity interval and its last activity-file time into fields. The
        /// file time goes through TimeZoneService.UTCtoLocal when the panel has a TimeZoneId and is
        /// kept as stored otherwise. When the panel has no file time, the field keeps its earlier
        /// value (null on a new instance). The panel data returned must not be null.
        /// </summary>
        private void FillValuesFromCpTbl()
        {
            var clusterPanel = _panelsDataManagerAdl.GetPanelDataFromDb(_panelId);
            _noActivityReportInterval = clusterPanel.NoActivityReportInterval;

            if (clusterPanel.LastActivityFileReceivedUtc != null)
            {
                if (clusterPanel.TimeZoneId != null)
                {
                    _lastActivityFileReceivedUtc = TimeZoneService.UTCtoLocal(clusterPanel.LastActivityFileReceivedUtc.Value, clusterPanel.TimeZoneId.Value);
                }
                else
                {
                    _lastActivityFileReceivedUtc = clusterPanel.LastActivityFileReceivedUtc;
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The collections are copied into the result with AddRange, but ReportActivityList is
        /// assigned by reference, so it is the same collection the steps may have changed, for
        /// example by the in-progress step setting an activity's EndTime.
        /// </summary>
        private IDailyReportRawData BuildResult()
        {
            var result = new DailyReportRawData
            {
                ReportFromDate = _reportFromDate,
                ReportTillDate = _reportTillDate,
                LatestActivityFileArrival = _lastActivityFileReceivedUtc,
                NoActivityReportInterval = _noActivityReportInterval
            };

            result.UnusedClusters.AddRange(_unUsedClusterList);
            result.Clusters.AddRange(_reportClusterList);
            result.UnkonwnClusters.AddRange(_unknownClusterList);
            result.OutOfHomeRecords.AddRange(_reportOutOfHomeList);
            result.DataLostPeriods.AddRange(_reportDataLostCollection);
            result.ReportActivityList = _reportActivtyList;
            // Writes every result section to one debug CSV tagged "End_ooh" when dumps are
            // enabled.
            SaveToFile("End_ooh", result);
            return result;
        }

        /// <summary>
        /// Derives out-of-home periods in two passes. The first handles a departure before the
        /// report start, and the second handles each front door inside the report range. Every
        /// candidate goes through GetFrontDoorOutOfHome, and only non-null results are added.
        /// </summary>
        private void CalculateOutOfHome()
        {
            // Activity before _reportFromDate exists only because of the widened query window. In
            // that case the latest front door before the start is searched for among the fetched
            // activities.
            if (_reportActivtyList.Any(o => o.StartTime < _reportFromDate))
            {
                var previousFrontDoor = _reportActivtyList
                    .Where(o =>
                        o.LogicalLocation == ActvtTypes.AckFrontDoor &&
                        o.StartTime < _reportFromDate)
                    .OrderByDescending(o => o.StartTime)
                    .FirstOrDefault();

                if (previousFrontDoor != null)
                {
                    // Only activities after that front door are passed in, so the next activity or
                    // next front door is measured from the departure.
                    var outOfHome = GetFrontDoorOutOfHome(previousFrontDoor,
                        _reportActivtyList
                            .Where(o => o.StartTime > previousFrontDoor.StartTime)
                            .ToArray());

                    if (outOfHome != null)
                    {
                        _reportOutOfHomeList.Add(outOfHome);
                    }
                }
            }
            else
            {
                // With no fetched activity before the start, the database is asked for the panel's
                // latest activity up to the first fetched activity, or up to the report start when
                // nothing was fetched.
                var firstActivity = _reportActivtyList
                    .OrderBy(o => o.StartTime)
                    .FirstOrDefault();

                var lastActivity = _adlProDayStoryReportDataAccess.GetLatestActivityForPanelTillDate(
                    _panelId, firstActivity?.StartTime ?? _reportFromDate);

                // An out-of-home period is carried in from before the window only when that
                // earlier activity is a front door.
                if (lastActivity is { LogicalLocation: ActvtTypes.AckFrontDoor })
                {
                    var outOfHome = GetFrontDoorOutOfHome(lastActivity, _reportActivtyList.ToArray());
                    if (outOfHome != null)
                    {
                        _reportOutOfHomeList.Add(outOfHome);
                    }
                }
            }

            // Each front door inside the report range, inclusive at both ends, is checked in start
            // order against the activities that follow it.
            var frontDoors = _reportActivtyList
                .Where(o =>
                    o.LogicalLocation == ActvtTypes.AckFrontDoor &&
                    o.StartTime >= _reportFromDate &&
                    o.StartTime <= _reportTillDate)
                .OrderBy(o => o.StartTime);

            foreach (var frontDoor in frontDoors)
            {
                var outOfHome = GetFrontDoorOutOfHome(frontDoor, _reportActivtyList
                    .Where(o => o.StartTime > frontDoor.StartTime).ToArray());
                if (outOfHome != null)
                {
                    _reportOutOfHomeList.Add(outOfHome);
                }
            }
        }

        /// <summary>
        /// Decides whether a front-door event began an out-of-home period. A long silence after the
        /// door is accepted at once. Otherwise the window runs to the next front door, or to a
        /// synthetic end, and is rejected if it is shorter than the minimum, contains a camera
        /// event, or holds too many adjacent activities. Returns null when rejected.
        /// </summary>
        private IEventDataOutOfHome GetFrontDoorOutOfHome(IEventData frontDoor, IEventData[] activitiesTillEnd)
        {
            IEventDataOutOfHome result = null;

            // Example: door at 08:00 and next activity at 18:30 gives 630 minutes, which is at
            // least 600, so the period is 08:00 to that activity's EndTime.
            var nextActivity = activitiesTillEnd.OrderBy(o => o.StartTime).FirstOrDefault();
            if (nextActivity != null)
            {
                var duration = nextActivity.StartTime - frontDoor.StartTime;
                if (duration.TotalMinutes >= _minuteWindowForLatestFrontDoor)
                {
                    result = new EventDataOutOfHome
                    {
                        StartTime = frontDoor.StartTime,
                        EndTime = nextActivity.EndTime,
                    };

                    return result;
                }
            }

            // When no later front door exists, an end is made up: one second after the latest
            // activity beyond the grace margin, or _reportTillDate when there is none.
            var nextFrontDoor = activitiesTillEnd.OrderBy(o => o.StartTime).FirstOrDefault(o => o.LogicalLocation == ActvtTypes.AckFrontDoor);
            if (nextFrontDoor == null)
            {
                // Activities within the grace margin after the door (default 3 minutes) are
                // ignored, so the departure itself does not set the end.
                var lastActivityAfterNextFrontDoor = activitiesTillEnd
                    .Where(o =>
                        o.StartTime > frontDoor.StartTime.AddMinutes(_minuteOutOfHomeGracefulMargin))
                    .OrderByDescending(o => o.StartTime)
                    .FirstOrDefault();

                if (lastActivityAfterNextFrontDoor != null)
                {
                    var lastActivityAfterNextFrontDoorStartTime = lastActivityAfterNextFrontDoor.StartTime;
                    var nextFrontDoorSecondPotentialStartTime = lastActivityAfterNextFrontDoorStartTime.AddSeconds(1);

                    nextFrontDoor = new EventData
                    {
                        DeviceId = 2,
                        StartTime = nextFrontDoorSecondPotentialStartTime,
                        EndTime = nextFrontDoorSecondPotentialStartTime
                    };
                }
                else
                {
                    nextFrontDoor = new EventData
                    {
                        DeviceId = 2,
                        StartTime = _reportTillDate
                    };
                }
            }

            // Example: door 08:00 and next door 09:00 gives 60 minutes, at least the default 30.
            // The activities checked are then those strictly between 08:03 and 08:57.
            var durationBetweenFrontDoors = nextFrontDoor.StartTime - frontDoor.StartTime;
            if (durationBetweenFrontDoors.TotalMinutes >= _minuteOutOfHomeMinimalDuration)
            {
                var dateStartTimeOfFrontDoor = frontDoor.StartTime.AddMinutes(_minuteOutOfHomeGracefulMargin);
                var dateNextFrontDoor = nextFrontDoor.StartTime.AddMinutes(-_minuteOutOfHomeGracefulMargin);

                // Any camera event starting no later than the next front door, including one
                // inside the grace margins, cancels the period.
                if (activitiesTillEnd.Any(o =>
                        o.StartTime <= nextFrontDoor.StartTime &&
                        o.LogicalLocation == ActvtTypes.CameraEvent))
                {
                    return null;
                }

                var hasLostPeriod = false;
                var activities = activitiesTillEnd
                    .Where(o => o.StartTime > dateStartTimeOfFrontDoor && o.StartTime < dateNextFrontDoor)
                    .OrderBy(o => o.StartTime)
                    .ToArray();

                var collectAdjust = new List<IEventData>();
                // Walks consecutive pairs in start order and collects each activity of an adjacent
                // pair once. With defaults, the first two activities starting within 10 minutes of
                // each other reach the count of 2 and mark the window as lost. With fewer than two
                // activities the loop does not run.
                for (var i = 0; i < activities.Count() - 1; i++)
                {
                    if (AreActivitiesAdjacent(activities[i], activities[i + 1]))
                    {
                        if (!collectAdjust.Contains(activities[i]))
                        {
                            collectAdjust.Add(activities[i]);
                        }

                        if (!collectAdjust.Contains(activities[i + 1]))
                        {
                            collectAdjust.Add(activities[i + 1]);
                        }
                    }

                    if (collectAdjust.Count() >= _maxSuspiciousAdjacentActivities)
                    {
                        hasLostPeriod = true;
                        break;
                    }
                }

                if (!hasLostPeriod)
                {
                    // The period ends at the next front door's start, unlike the long-silence case
                    // above, which ends at the next activity's end.
                    result = new EventDataOutOfHome
                    {
                        StartTime = frontDoor.StartTime,
                        EndTime = nextFrontDoor.StartTime
                    };
                }
            }

            return result;
        }

        /// <summary>
        /// Compares start times only. activity2 is expected to start no earlier than activity1; a
        /// negative span also counts as adjacent.
        /// </summary>
        private bool AreActivitiesAdjacent(
            IEventData activity1,
            IEventData activity2)
        {
            var timeSpan = activity2.StartTime - activity1.StartTime;
            return timeSpan.TotalMinutes <= _minuteSpanOfAdjacentActivities;
        }

        /// <summary>
        /// Uses Regular data-lost periods to trim the other kinds, then rebuilds the collection
        /// with the Regular rows first and the trimmed others after them.
        /// </summary>
        private void TrimLostPeriods()
        {
            var regualrLostPeroids = _reportDataLostCollection
                .Where(o =>
                    o.RowType == DataLostPeriodTypes.Regular)
                .ToList();

            var potentialLostPeroids = _reportDataLostCollection
                .Where(o =>
                    o.RowType != DataLostPeriodTypes.Regular)
                .ToList();

            TrimAndRemoveItemsFromListByList(potentialLostPeroids, regualrLostPeroids);

            _reportDataLostCollection.Clear();
            _reportDataLostCollection.AddRange(regualrLostPeroids);
            _reportDataLostCollection.AddRange(potentialLostPeroids);
        }

        /// <summary>
        /// Removes from fromList every item fully inside some byList interval, recording removed
        /// clusters as unused. It then, for each byList interval in start order, shifts starts or
        /// ends that fall inside it and splits items that contain it, so no remaining item overlaps
        /// a byList interval. byList items need an EndTime.
        /// </summary>
        private void TrimAndRemoveItemsFromListByList<TFrom, TBy>(List<TFrom> fromList, List<TBy> byList)
            where TFrom : IEventDataBase
            where TBy : IEventDataBase
        {
            var newClustersToAdd = fromList
                .Where(x =>
                    byList.Any(o =>
                        o.StartTime <= x.StartTime &&
                        o.EndTime >= x.EndTime)
                ).ToList();

            _unUsedClusterList.AddRange(newClustersToAdd.OfType<IClusterData>());
            // Removal happens before the per-interval passes, so fully covered items are not also
            // shifted or split.
            fromList.RemoveAll(newClustersToAdd.Contains);

            foreach (var byItem in byList.OrderBy(o => o.StartTime))
            {
                UpdateItemsByStartTime(fromList, byItem);
                UpdateItemsByEndTime(fromList, byItem);
                SplitItemsConaintingByItem(fromList, byItem);
            }
        }

        /// <summary>
        /// Items starting inside byItem (bounds inclusive) move their start to byItem's end.
        /// Example: item 09:10-10:00 with byItem 09:00-09:30 becomes 09:30-10:00.
        /// </summary>
        private void UpdateItemsByStartTime<TFrom, TBy>(List<TFrom> fromList, TBy byItem)
            where TFrom : IEventDataBase
            where TBy : IEventDataBase
        {
            var itemsToUpdate = fromList
                .Where(o =>
                    byItem.StartTime <= o.StartTime &&
                    byItem.EndTime >= o.StartTime);

            foreach (var itemToUpdate in itemsToUpdate)
            {
                itemToUpdate.StartTime = byItem.EndTime.Value;
            }
        }

        /// <summary>
        /// Items ending inside byItem (bounds inclusive) move their end to byItem's start. Example:
        /// item 08:00-09:10 with byItem 09:00-09:30 becomes 08:00-09:00.
        /// </summary>
        private void UpdateItemsByEndTime<TFrom, TBy>(List<TFrom> fromList, TBy byItem)
            where TFrom : IEventDataBase
            where TBy : IEventDataBase
        {
            var itemsToUpdate = fromList
                .Where(o =>
                    byItem.StartTime <= o.EndTime &&
                    byItem.EndTime >= o.EndTime);

            foreach (var itemToUpdate in itemsToUpdate)
            {
                itemToUpdate.EndTime = byItem.StartTime;
            }
        }

        /// <summary>
        /// Items that contain byItem are cut in two. Example: item 08:00-10:00 with byItem
        /// 09:00-09:30 becomes 08:00-09:00 plus a clone at 09:30-10:00.
        /// </summary>
        private void SplitItemsConaintingByItem<TFrom, TBy>(List<TFrom> fromList, TBy byItem)
            where TFrom : IEventDataBase
            where TBy : IEventDataBase
        {
            // Materialized with ToArray because the loop adds clones to fromList, and adding to a
            // List while a query over it is being enumerated throws.
            var itemsToCloneAndUpdate = fromList
                .Where(o =>
                    o.StartTime <= byItem.StartTime &&
                    o.EndTime >= byItem.EndTime).ToArray();

            foreach (var itemToClone in itemsToCloneAndUpdate)
            {
                var cloned = itemToClone.Clone();
                itemToClone.EndTime = byItem.StartTime;
                cloned.StartTime = byItem.EndTime.Value;
                // The clone is cast back to TFrom, so Clone must return an object of the list's
                // element type.
                fromList.Add((TFrom)cloned);
            }
        }

        /// <summary>
        /// Gives each open-ended item the report end, so later code can read EndTime.Value without
        /// a null check.
        /// </summary>
        private void CloseOpenItems<T>(List<T> list)
            where T : IEventDataBase
        {
            foreach (var item in list)
            {
                if (!item.EndTime.HasValue)
                {
                    item.EndTime = _reportTillDate;
                }
            }
        }

        /// <summary>
        /// Merges clusters with the same LogicalActivity that overlap or are close, grouping them
        /// in start order.
        /// </summary>
        private void MergeOverlappingClustersByLogicalActivity()
        {
            var groupsByLogicalActivity = _reportClusterList
                .GroupBy(o => o.LogicalActivity)
                .Select(o =>
                    new ReportClusterGroup
                    {
                        Key = o.Key,
                        Items = o.OrderBy(z => z.StartTime).ToArray()
                    })
                .ToArray();

            MergeOverlappingClustersByGroup(groupsByLogicalActivity);
        }

        /// <summary>
        /// Same merge grouped by AssociationId; clusters without one are left out.
        /// </summary>
        private void MergeOverlappingClustersByAssociationId()
        {
            var groupsByAssociationId = _reportClusterList
                .Where(o => o.AssociationId.HasValue)
                .GroupBy(o => o.AssociationId)
                .Select(o =>
                    new ReportClusterGroup
                    {
                        Key = o.Key,
                        Items = o.OrderBy(z => z.StartTime).ToArray()
                    })
                .ToArray();

            MergeOverlappingClustersByGroup(groupsByAssociationId);
        }

        /// <summary>
        /// Within each start-ordered group, walks from the latest item back to the earliest. When
        /// the gap from the earlier item's end to the later item's start is at most the later
        /// item's ISpan minutes, the later item is folded into the earlier one and removed from
        /// _reportClusterList. The group array is a snapshot, so removing clusters does not change
        /// the indexes.
        /// </summary>
        private void MergeOverlappingClustersByGroup(ReportClusterGroup[] groups)
        {
            foreach (var group in groups)
            {
                var lastItemIndex = group.Items.Count() - 1;

                if (lastItemIndex > 0)
                {
                    var currentItem = group.Items[lastItemIndex];

                    for (var i = lastItemIndex - 1; i >= 0; i--)
                    {
                        var nextItem = group.Items[i];
                        // Example: earlier 08:00-08:10 and later 08:15-08:20 with ISpan 10 give a
                        // 5-minute gap, so the earlier one becomes 08:00-08:20 and the later one
                        // is removed. A negative gap means they overlap.
                        var diffMinutes = (currentItem.StartTime - nextItem.EndTime.Value).TotalMinutes;

                        if (diffMinutes <= currentItem.ISpan)
                        {
                            // With overlap, the end is extended only when the later item ends
                            // later; a later item lying wholly inside the earlier one is just
                            // removed.
                            if (diffMinutes > 0 || currentItem.EndTime > nextItem.EndTime)
                            {
                                nextItem.EndTime = currentItem.EndTime;
                            }

                            _reportClusterList.Remove(currentItem);
                        }

                        // The earlier item becomes the one compared next, so chains fold step by
                        // step into the earliest item.
                        currentItem = nextItem;
                    }
                }
            }
        }

        /// <summary>
        /// Caps bathroom cluster durations, but only on the derived out-of-home path. Example: a
        /// BathroomEvent cluster from 07:00 lasting 45 minutes ends at 07:30 with the default
        /// 30-minute cap.
        /// </summary>
        private void TrimByAddionalConfiguration()
        {
            if (!_isReportCalculatedByOohImprovedAndDataLostPeriods)
            {
                foreach (var bathroomCluster in _reportClusterList.Where(o => o.LogicalLocation == ActvtTypes.BathroomEvent && o.Duration.HasValue && o.Duration.Value.TotalMinutes > _minuteRestroomClusterMaxDuration))
                {
                    var startTime = bathroomCluster.StartTime;
                    bathroomCluster.EndTime = startTime.AddMinutes(_minuteRestroomClusterMaxDuration);
                }

                foreach (var bathroomCluster in _reportClusterList.Where(o => o.LogicalLocation == ActvtTypes.BathroomEventBathroom && o.Duration.HasValue && o.Duration.Value.TotalMinutes > _minuteBathroomClusterMaxDuration))
                {
                    var startTime = bathroomCluster.StartTime;
                    bathroomCluster.EndTime = startTime.AddMinutes(_minuteBathroomClusterMaxDuration);
                }

            }
        }

        /// <summary>
        /// Decides which BathroomEventBathroom clusters in combined rooms count as shower activity.
        /// Clusters whose time, after removing the restroom clusters inside them, is below the
        /// shower minimum are removed from the list. Kept ones may still be relabelled through the
        /// heuristic volumes, and every other qualifying bathroom cluster is labelled
        /// Bathroom_Cabinet_Fridge_Door.
        /// </summary>
        private void CalculateShowerActivityClusters()
        {
            var calculatedBathroomCombinedClusters = new List<IClusterData>();

            // By operator precedence this is "filter is null, or (filter contains
            // BathroomEventBathroom and the panel has a combined cluster)". With no filter,
            // CheckForCombinedClusterInPanel is not called.
            if (
                _deviceTypeFilter == null ||
                _deviceTypeFilter.Contains(ActvtTypes.BathroomEventBathroom) &&
                _adlProDayStoryReportDataAccess.CheckForCombinedClusterInPanel(_panelId, _reportFromDate,
                    _reportTillDate)
            )
            {
                var bathroomEvents = _reportClusterList.Where(o =>
                    o.LogicalLocation == ActvtTypes.BathroomEventBathroom && o.IsWithinMinimumDurationRequierment &&
                    _panelCombinedRooms.Any(x => x.BathroomRoomId == o.RoomId)).ToArray();

                for (var i = 0; i < bathroomEvents.Length; i++)
                {
                    var bathroomCluster = bathroomEvents[i];
                    // First cannot fail here, because bathroomEvents contains only clusters whose
                    // room appears in _panelCombinedRooms.
                    var restroomCombined = _panelCombinedRooms.First(x => x.BathroomRoomId == bathroomCluster.RoomId)
                        .RestroomRoomId;

                    var restroomClusters = _reportClusterList.Where(o =>
                        o.LogicalLocation == ActvtTypes.BathroomEvent && o.RoomId == restroomCombined &&
                        o.StartTime > bathroomCluster.StartTime && o.StartTime < bathroomCluster.EndTime && o.IsWithinMinimumDurationRequierment);

                    var bathroomDuration = bathroomCluster.Duration.Value;
                    // Example: a 40-minute bathroom cluster holding restroom clusters of 15 and 10
                    // minutes leaves 15 minutes, which is kept if the shower minimum is 15 or
                    // less. Duration must have a value on these clusters.
                    if (bathroomDuration.TotalMinutes - restroomClusters.Sum(h => h.Duration.Value.TotalMinutes) >=
                        _deviceLogicConfigurationList.GetMinimalDuration(ActvtTypes.ShowerEvent))
                    {
                        calculatedBathroomCombinedClusters.Add(bathroomCluster);
                    }
                    else
                    {
                        // Removing from the list is safe inside this loop because the loop walks
                        // the bathroomEvents array snapshot.
                        _reportClusterList.Remove(bathroomCluster);
                    }
                }

                foreach (var combinedCluster in calculatedBathroomCombinedClusters)
                {
                    var longestActivity =
                        _adlProDayStoryReportDataAccess.GetLongestActionForCluster(combinedCluster.Id);

                    if (longestActivity != null)
                    {
                        // Measures from the start of the longest action to the cluster end. Below
                        // the shower minimum, the cluster keeps its current activity.
                        var durationForCombinedLongestActivity = combinedCluster.EndTime.Value - longestActivity.StartTime;

                        if (durationForCombinedLongestActivity.TotalMinutes <
                            _deviceLogicConfigurationList.GetMinimalDuration(ActvtTypes.ShowerEvent))
                        {
                            continue;
                        }

                        // Adds the durations of bathroom activities inside the cluster that each
                        // last at least the low heuristic volume. Reaching the mid heuristic
                        // volume relabels the cluster as Bathroom_Cabinet_Fridge_Door.
                        if (_reportActivtyList.Where(o =>
                                o.LogicalLocation == ActvtTypes.BathroomEventBathroom &&
                                o.StartTime >= combinedCluster.StartTime &&
                                o.EndTime != null &&
                                o.Duration.Value.TotalMinutes >=
                                _deviceLogicConfigurationList.GetLowHeurisitcVolume(ActvtTypes
                                    .BathroomEventBathroom) &&
                                o.EndTime <= combinedCluster.EndTime).Sum(o => o.Duration.Value.TotalMinutes) >=
                            _deviceLogicConfigurationList.GetMidHeurisitcVolume(ActvtTypes.BathroomEventBathroom))
                        {
                            combinedCluster.LogicalActivity = LogicalActivityTypesEnum.Bathroom_Cabinet_Fridge_Door;
                        }
                    }
                }
            }

            // Qualifying bathroom clusters that did not pass the shower check, including all of
            // them when the combined-room branch was skipped, are labelled
            // Bathroom_Cabinet_Fridge_Door.
            foreach (var bathroomCluster in _reportClusterList.Where(o =>
                         o.LogicalLocation == ActvtTypes.BathroomEventBathroom &&
                         o.IsWithinMinimumDurationRequierment &&
                         calculatedBathroomCombinedClusters.All(x => x.Id != o.Id)).ToList())
            {
                bathroomCluster.LogicalActivity = LogicalActivityTypesEnum.Bathroom_Cabinet_Fridge_Door;
            }
        }

        /// <summary>
        /// For each CabinetEvent cluster that does not meet its minimum duration, finds a
        /// FridgeEventCabinet cluster overlapping its start, its end, or lying inside it. It takes
        /// the match with the latest end, extends the cabinet cluster to that end and relabels its
        /// location FridgeEventCabinet.
        /// </summary>
        private void CalculateMealActivity()
        {
            var fridgeDoorClusters = _reportClusterList.Where(o =>
                o.LogicalLocation == ActvtTypes.CabinetEvent && !o.IsWithinMinimumDurationRequierment).ToArray();
            for (var i = 0; i < fridgeDoorClusters.Length; i++)
            {
                var fridgeDoorCluster = fridgeDoorClusters[i];
                var wrappingCluster = _reportClusterList
                    .Where(o =>
                        o.LogicalLocation == ActvtTypes.FridgeEventCabinet &&
                        ((
                            o.StartTime <= fridgeDoorCluster.StartTime &&
                            o.EndTime >= fridgeDoorCluster.StartTime)
                         ||
                         (
                             fridgeDoorCluster.EndTime != null &&
                             o.StartTime <= fridgeDoorCluster.EndTime && o.EndTime >= fridgeDoorCluster.EndTime)
                         ||
                         (
                             fridgeDoorCluster.EndTime != null &&
                            o.StartTime >= fridgeDoorCluster.StartTime &&
                            o.EndTime <= fridgeDoorCluster.EndTime)))
                    .OrderByDescending(o => o.EndTime)
                    .FirstOrDefault();

                // When no cluster overlaps, the short cabinet cluster is left unchanged.
                if (wrappingCluster != null)
                {
                    fridgeDoorCluster.EndTime = wrappingCluster.EndTime;
                    fridgeDoorCluster.LogicalLocation = ActvtTypes.FridgeEventCabinet;
                }
            }
        }

        /// <summary>
        /// Adds a cluster for activity still going on at the report end. It uses the last activity
        /// before _reportTillDate and stops when a later activity exists, when it is a front door,
        /// when the device type is filtered out, or when it falls inside a data-lost, out-of-home
        /// or existing cluster interval. The new cluster runs to the report end, is dropped if not
        /// longer than its minimum, and is cut at the unknown-location threshold, with the rest
        /// reported as data lost or unknown.
        /// </summary>
        private void ClaculateClusterInProgress()
        {
            var lastActivity = _reportActivtyList.Where(o => o.StartTime < _reportTillDate)
                .OrderByDescending(o => o.StartTime).FirstOrDefault();

            if (lastActivity == null)
            {
                // Falls back to the database when the widened window holds no activity before the
                // report end.
                lastActivity =
                    _adlProDayStoryReportDataAccess.GetLatestActivityForPanelTillDate(_panelId, _reportFromDate);
            }

            if (lastActivity == null)
            {
                return;
            }

            // A non-null activity from the panel starting at the last activity's start time ends
            // the check, since the activity is not treated as still in progress.
            var latestActivityFromPanel =
                _adlProDayStoryReportDataAccess.GetLatestActivityForPanelFromDate(_panelId, lastActivity.StartTime);
            if (latestActivityFromPanel != null)
            {
                return;
            }

            if (lastActivity.LogicalLocation == ActvtTypes.AckFrontDoor)
            {
                return;
            }

            if (_deviceTypeFilter != null && !_deviceTypeFilter.Contains(lastActivity.LogicalLocation))
            {
                return;
            }

            var lostPeriod = _reportDataLostCollection.Any(o =>
                o.StartTime <= lastActivity.StartTime && o.EndTime > lastActivity.StartTime);
            if (lostPeriod)
            {
                return;
            }

            var notOoh = _reportOutOfHomeList.Any(o =>
                o.StartTime <= lastActivity.StartTime && o.EndTime >= lastActivity.StartTime);
            if (notOoh)
            {
                return;
            }

            var notCluster = _reportClusterList.Any(o =>
                o.StartTime <= lastActivity.StartTime && o.EndTime > lastActivity.StartTime);
            if (notCluster)
            {
                return;
            }

            // Changes the activity object itself, which may be the entry held in
            // _reportActivtyList.
            lastActivity.EndTime = _reportTillDate;

            var cluster = IocManager.Instance.Resolve<IClusterData>();
            // Minimum duration and ISpan come from the device configuration for the activity's
            // device.
            cluster.LoadCluster(lastActivity,
                _deviceLogicConfigurationList.GetMinimalDuration(lastActivity.DeviceId),
                _deviceLogicConfigurationList.GetISpanValue(lastActivity.DeviceId));

            var duration = cluster.EndTime.Value - cluster.StartTime;
            var durationMinutes = duration.TotalMinutes;
            if (durationMinutes <= cluster.MinmumDurationMinute)
            {
                return;
            }

            // A cluster labelled FrontDoor is relabelled Bathroom_Cabinet_Fridge_Door here.
            if (cluster.LogicalActivity == LogicalActivityTypesEnum.FrontDoor)
            {
                cluster.LogicalActivity = LogicalActivityTypesEnum.Bathroom_Cabinet_Fridge_Door;
            }

            // Example: start 20:00, report end 23:59, threshold 60 gives a cluster of 20:00-21:00,
            // and 21:00-23:59 becomes either a data-lost row or an unknown cluster.
            if (lastActivity.UnknownLocationThreshold != null && durationMinutes > lastActivity.UnknownLocationThreshold)
            {
                cluster.EndTime =
                    cluster.StartTime.AddMinutes(lastActivity.UnknownLocationThreshold.GetValueOrDefault());

                var isDataLost = false;
                if (_lastActivityFileReceivedUtc != null && _noActivityReportInterval != null)
                {
                    // Example: report end 23:59 and last file at 22:00 give 119 minutes, more than
                    // an interval of 60, so the remainder is recorded as data lost rather than
                    // unknown.
                    var dataLostDuration = _reportTillDate - _lastActivityFileReceivedUtc.GetValueOrDefault();

                    if (dataLostDuration.TotalMinutes > _noActivityReportInterval.GetValueOrDefault())
                    {
                        _reportDataLostCollection.Add(new EventDataLost
                        {
                            StartTime = cluster.EndTime.Value,
                            EndTime = _reportTillDate,
                            RowType = DataLostPeriodTypes.NoActivityDuringProDaySentAreTimes,
                            PreviousDeviceId = cluster.DeviceId,
                            PreviousLogicalActivity = cluster.LogicalActivity,
                            PreviousLogicalLocation = cluster.LogicalLocation,
                            PreviousRoomId = cluster.RoomId
                        });

                        isDataLost = true;
                    }
                }

                if (!isDataLost)
                {
                    _unknownClusterList.Add(new EventDataUnknown
                    {
                        StartTime = cluster.EndTime.Value,
                        EndTime = _reportTillDate,
                        PreviousDeviceId = cluster.DeviceId,
                        PreviousLogicalActivity = cluster.LogicalActivity,
                        PreviousLogicalLocation = cluster.LogicalLocation,
                        PreviousRoomId = cluster.RoomId
                    });
                }
            }

            _reportClusterList.Add(cluster);
        }

        /// <summary>
        /// Debug dump of the current cluster list to .\temp_daystoryxml under the process's working
        /// directory. The random part of the name keeps files from overwriting each other, and
        /// every exception is swallowed so a dump cannot stop report building.
        /// </summary>
        private void SaveToFile(string nameEx)
        {
            if (!_saveDayStoryCsvFiles)
            {
                return;
            }

            try
            {
                // Cast to List<IClusterData>, so a collection of another type throws here and the
                // catch below silently skips the dump.
                var resString = ((List<IClusterData>)_reportClusterList).ToDebugCsv();
                var WriteDirectory = ".\\temp_daystoryxml";
                if (!Directory.Exists(WriteDirectory))
                {
                    Directory.CreateDirectory(WriteDirectory);
                }

                var fmt = "2.0_{0}_{1:yyyy-MM-dd}_{2}_{3}.csv";
                var filename = string.Format(fmt,
                    _patientId,
                    _reportFromDate,
                    Path.GetRandomFileName(), nameEx);

                File.WriteAllText(Path.Combine(WriteDirectory, filename), resString);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes every section of the built result (clusters, unused, unknown, out-of-home and
        /// data-lost) to one debug file, each under a caption, with the same naming and exception
        /// handling as the other overloads.
        /// </summary>
        private void SaveToFile(string nameEx, IDailyReportRawData rawData)
        {
            if (!_saveDayStoryCsvFiles)
            {
                return;
            }

            try
            {
                var clustersString = rawData.Clusters.ToDebugCsv();
                var unusedClustersString = rawData.UnusedClusters.ToDebugCsv();
                var unkonwnClustersString = rawData.UnkonwnClusters.ToDebugCsv();
                var oohRecordString = rawData.OutOfHomeRecords.ToDebugCsv();
                var lostPeriodString = rawData.DataLostPeriods.ToDebugCsv();

                var WriteDirectory = ".\\temp_daystoryxml";
                if (!Directory.Exists(WriteDirectory))
                {
                    Directory.CreateDirectory(WriteDirectory);
                }

                var fmt = "2.0_{0}_{1:yyyy-MM-dd}_{2}_{3}.csv";
                var filename = string.Format(fmt,
                    _patientId,
                    _reportFromDate,
                    Path.GetRandomFileName(), nameEx);

                var resString = new StringBuilder();
                resString.AppendLine("Clusters:");
                resString.AppendLine(clustersString);
                resString.AppendLine("");
                resString.AppendLine("Unused Clusters:");
                resString.AppendLine(unusedClustersString);
                resString.AppendLine("");
                resString.AppendLine("Unkonwn Clusters:");
                resString.AppendLine(unkonwnClustersString);
                resString.AppendLine("");
                resString.AppendLine("Out Of Home Records:");
                resString.AppendLine(oohRecordString);
                resString.AppendLine("");
                resString.AppendLine("Data Lost Periods:");
                resString.AppendLine(lostPeriodString);

                File.WriteAllText(Path.Combine(WriteDirectory, filename), resString.ToString());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Dumps a list of events. The argument must be a List&lt;IEventData&gt;, otherwise the
        /// cast throws and the dump is skipped.
        /// </summary>
        private void SaveToFile(string nameEx, IList<IEventData> lst)
        {
            if (!_saveDayStoryCsvFiles)
            {
                return;
            }

            try
            {
                var resString = ((List<IEventData>)lst).ToDebugCsv();
                var WriteDirectory = ".\\temp_daystoryxml";
                if (!Directory.Exists(WriteDirectory))
                {
                    Directory.CreateDirectory(WriteDirectory);
                }

                var fmt = "2.0_{0}_{1:yyyy-MM-dd}_{2}_{3}.csv";
                var filename = string.Format(fmt,
                    _patientId,
                    _reportFromDate,
                    Path.GetRandomFileName(), nameEx);

                File.WriteAllText(Path.Combine(WriteDirectory, filename), resString);
            }
            catch (Exception)
            {
            }
        }
        #endregion
        /// <summary>
        /// One merge group: the shared LogicalActivity or AssociationId value and its clusters
        /// ordered by start time, as built by the merge methods.
        /// </summary>
        private class ReportClusterGroup
        {
            #region Variables

            public object Key { get; set; }
            public IClusterData[] Items { get; set; }
            #endregion
        }
    }
}
