/*
 * Reads the pro day story's input rows through SqlDataAccess with named parameters, each method
 * turning the rows into one of the report's collection types. Activities, clusters and longest
 * actions share one column layout (ActvtId, ActvtDevId, DateTime, EndTime, sLabel, iDevRoomId), so
 * EventData parses them alike; clusters add span and minimal duration. Period queries share one
 * overlap test, so a row only partly inside the window, or still open, comes back whole and
 * unclipped. The methods keep no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MvcAdlApi.NewCode.Enum;
using WeR.DataAccess;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

namespace BL.Reports.AdlProDayStoryReport
{
    /// <summary>
    /// What the pro day story reads: a panel's activities (ActvtTbl), clusters and actions (ClusterTbl, ActionTbl),
    /// device logic (CpUsrTbl, ActvtLogicTbl), combined bathroom rooms (InstallationTbl), out-of-home periods
    /// (ActvtUsrPrsnceTbl), lost and unknown periods (DataLostPeriodTbl, UnknownClusterTbl). A device's room id is
    /// its number on the panel (Devices.DeviceId), which gives its label; its type is an ActvtTypes number.
    /// </summary>
    public class AdlProDayStoryReportDataAccess : IAdlProDayStoryReportDataAccess
    {
        /// <summary>
        /// Serves both as the device id of combined bathroom cluster rows and as the
        /// iAssociatedDevGroup value of combined installations; GetReportClusters leaves these
        /// clusters out, while CheckForCombinedClusterInPanel looks only for them.
        /// </summary>
        private const int CombinedActivityDevice = 20;

        /// <summary>
        /// Ends with a space after the panel filter, so a caller's condition starting with AND can
        /// be appended directly; the LEFT JOIN keeps activities with no matching device, leaving
        /// the label null, and a missing room id becomes 0.
        /// </summary>
        private const string Activities =
            "SELECT a.ActvtId, a.ActvtDevId, a.DateTime, a.EndTime, d.Label AS sLabel, COALESCE(a.iDevRoomId, 0) AS iDevRoomId " +
            "FROM ActvtTbl a LEFT JOIN Devices d ON d.PanelId = a.CpId AND d.DeviceId = a.iDevRoomId WHERE a.CpId = @PanelId ";

        /// <summary>
        /// A period matches when it starts by the till date and ends, if at all, on or after the
        /// from date; with a window of 08:00 to 20:00, a row from 06:00 to 09:00 matches, one from
        /// 21:00 to 22:00 does not, and an open row started at 19:00 matches.
        /// </summary>
        private const string Overlapping = "StartTime <= @TillDate AND (EndTime IS NULL OR EndTime >= @FromDate)";

        public int GetPanelIdByPatientId(int patientId)
        {
            return SqlDataAccess.Scalar<int>("SELECT PanelId FROM PanelUsers WHERE UserId = @PatientId", ("PatientId", patientId));
        }

        public IActivityDeviceLogicConfigurationCollection GetDeviceConfigurationForPanel(int panelId)
        {
            // Joins the panel's user row to its logic set in iSequenceId order, giving each
            // device's span, minimal duration and two volume heuristic thresholds.
            var rows = SqlDataAccess.Table(
                "SELECT l.iDevId, l.iSpan, l.iMinDuration, l.iActvtVolHeuristicMid, l.iActvtVolHeuristicLow FROM CpUsrTbl c " +
                "JOIN ActvtLogicTbl l ON l.iSetId = c.ActvtLogicTbl_iSetId WHERE c.iCpId = @PanelId ORDER BY l.iSequenceId",
                ("PanelId", panelId)).Rows;
            var result = new ActivityDeviceLogicConfigurationCollection();
            result.AddRange(ActivityDeviceLogicConfiguration.ParseDeviceConfigurationDataRows(rows));
            return result;
        }

        /// <summary>The bathroom and restroom devices installed together in the combined group.</summary>
        public IPanelCombinedInstalltionCollection GetPanelCombinedRooms(int panelId)
        {
            // Pairs each bathroom device of the combined group with every restroom device of the
            // same group on the panel, so a group with two of each yields four pairs and a
            // bathroom without a restroom yields none.
            var rows = SqlDataAccess.Table(
                "SELECT b.DeviceId AS BathroomId, r.DeviceId AS RestroomId FROM InstallationTbl ib " +
                "JOIN Devices b ON b.PanelId = ib.iCpId AND b.DeviceId = ib.iDevRoomId AND b.ActivityType = @Bathroom " +
                "JOIN InstallationTbl ir ON ir.iCpId = ib.iCpId AND ir.iAssociatedDevGroup = ib.iAssociatedDevGroup " +
                "JOIN Devices r ON r.PanelId = ir.iCpId AND r.DeviceId = ir.iDevRoomId AND r.ActivityType = @Restroom " +
                "WHERE ib.iCpId = @PanelId AND ib.iAssociatedDevGroup = @Combined",
                ("PanelId", panelId), ("Bathroom", ActvtTypes.BathroomEventBathroom), ("Restroom", ActvtTypes.BathroomEvent),
                ("Combined", CombinedActivityDevice)).Rows;
            var result = new PanelCombinedInstalltionCollection();
            result.AddRange(PanelCombinedInstalltion.ParseEventDataRows(rows));
            return result;
        }

        public IDailyReportActivityCollection GetReportActivities(int panelId, DateTime fromDate, DateTime tillDate)
        {
            var result = new DailyReportActivityCollection();
            // Unlike the period queries, this keeps only activities that start inside the window,
            // both bounds included, in time order.
            result.AddRange(ReadActivities("AND a.DateTime >= @FromDate AND a.DateTime <= @TillDate ORDER BY a.DateTime",
                ("PanelId", panelId), ("FromDate", fromDate), ("TillDate", tillDate)));
            return result;
        }

        /// <summary>
        /// The panel's clusters over the period (of the filter's device types, if any), each with its device's minimal
        /// duration and span; the analysis's combined bathroom clusters are left out (the report finds showers itself).
        /// </summary>
        public IDailyReportClusterCollection GetReportClusters(int patientId, int panelId, DateTime fromDate, DateTime tillDate, IEnumerable<ActvtTypes> deviceTypeFilter)
        {
            // Span and minimal duration come from the first logic row of the panel's set by
            // iSequenceId, and device ids of 100 and above all take the logic of device 108. With
            // no filter, @AllDevices is true and the empty id array is ignored; with a filter,
            // only clusters of the listed ActvtTypes numbers pass, so an empty filter returns no
            // clusters.
            var table = SqlDataAccess.Table(
                "SELECT k.ClusterId AS ActvtId, k.iDevId AS ActvtDevId, k.StartTime AS DateTime, k.EndTime, d.Label AS sLabel, " +
                "COALESCE(k.iDevRoomId, 0) AS iDevRoomId, l.iSpan, l.iMinDuration FROM ClusterTbl k " +
                "LEFT JOIN Devices d ON d.PanelId = k.iCpId AND d.DeviceId = k.iDevRoomId " +
                "LEFT JOIN LATERAL (SELECT l.iSpan, l.iMinDuration FROM CpUsrTbl c JOIN ActvtLogicTbl l ON l.iSetId = c.ActvtLogicTbl_iSetId " +
                "WHERE c.iCpId = k.iCpId AND l.iDevId = CASE WHEN k.iDevId >= 100 THEN 108 ELSE k.iDevId END ORDER BY l.iSequenceId LIMIT 1) l ON true " +
                "WHERE k.iCpId = @PanelId AND k.iDevId <> @Combined AND " + Overlapping +
                " AND (@AllDevices OR k.iDevId = ANY(@DeviceIds)) ORDER BY k.StartTime",
                ("PanelId", panelId), ("Combined", CombinedActivityDevice), ("FromDate", fromDate), ("TillDate", tillDate), ("AllDevices", deviceTypeFilter == null),
                ("DeviceIds", deviceTypeFilter?.Select(o => (int)o).ToArray() ?? new int[0]));
            var result = new DailyReportClusterCollection();
            foreach (DataRow row in table.Rows)
            {
                // A cluster whose device has no logic row gets nulls from the lateral join, which
                // the int? casts turn into 0.
                var cluster = new ClusterData
                {
                    MinmumDurationMinute = row["iMinDuration"] as int? ?? 0,
                    ISpan = row["iSpan"] as int? ?? 0
                };
                // The originals are copied after parsing, so StartTime and EndTime can be changed
                // later while the times as read are kept.
                EventData.ParseDataRow(row, cluster);
                cluster.OriginalStartTime = cluster.StartTime;
                cluster.OriginalEndTime = cluster.EndTime;
                result.Add(cluster);
            }
            return result;
        }

        public IDailyReportUnknownClusterCollection GetReportUnknownClusters(int patientId, int panelId, DateTime fromDate, DateTime tillDate)
        {
            var result = new DailyReportUnknownClusterCollection();
            // The previous location and logical activity both come from iPrevDevId through
            // Location, so a previous device past 100 maps to ActvtTypes.None.
            result.AddRange(SqlDataAccess.Query(
                "SELECT Id, StartTime, EndTime, iPrevDevId FROM UnknownClusterTbl WHERE iCpId = @PanelId AND " + Overlapping + " ORDER BY StartTime",
                r => new EventDataUnknown
                {
                    Id = r.Value<int>("Id"),
                    StartTime = r.Value<DateTime>("StartTime"),
                    EndTime = r.Value<DateTime?>("EndTime"),
                    PreviousDeviceId = r.Value<int>("iPrevDevId"),
                    PreviousLogicalLocation = Location(r.Value<int>("iPrevDevId")),
                    PreviousLogicalActivity = Location(r.Value<int>("iPrevDevId")).ToLogical()
                },
                ("PanelId", panelId), ("FromDate", fromDate), ("TillDate", tillDate)));
            return result;
        }

        public IEventDataLostCollection GetDataLostPeriodRowsFromDB(int panelId, DateTime fromDate, DateTime tillDate)
        {
            var result = new EventDataLostCollection();
            // Built the same way as the unknown clusters, plus the lost period's RowType, with
            // PreviousDeviceId read as nullable.
            result.AddRange(SqlDataAccess.Query(
                "SELECT Id, StartTime, EndTime, RowType, iPrevDevId FROM DataLostPeriodTbl WHERE iCpId = @PanelId AND " + Overlapping + " ORDER BY StartTime",
                r => new EventDataLost
                {
                    Id = r.Value<int>("Id"),
                    StartTime = r.Value<DateTime>("StartTime"),
                    EndTime = r.Value<DateTime?>("EndTime"),
                    RowType = r.Value<DataLostPeriodTypes>("RowType"),
                    PreviousDeviceId = r.Value<int?>("iPrevDevId"),
                    PreviousLogicalLocation = Location(r.Value<int>("iPrevDevId")),
                    PreviousLogicalActivity = Location(r.Value<int>("iPrevDevId")).ToLogical()
                },
                ("PanelId", panelId), ("FromDate", fromDate), ("TillDate", tillDate)));
            return result;
        }

        /// <summary>The periods the panel's presence rows mark as not at home.</summary>
        public IOutOfHomeCollection GetAllOOHDataFromTable(int panelId, DateTime fromDate, DateTime tillDate)
        {
            var result = new OutOfHomeCollection();
            // A presence row counts only when bIsAtHome is 0; the overlap test is written out here
            // because this table's columns are PrsnceTimeDate and EndTimeDate. An open row keeps a
            // null EndTime, which UpdateOutofHomeByReportDatesRange later sets to the report's
            // end.
            result.AddRange(SqlDataAccess.Query(
                "SELECT ActvtUsrPrsnceId, PrsnceTimeDate, EndTimeDate FROM ActvtUsrPrsnceTbl WHERE CpId = @PanelId AND bIsAtHome = 0 " +
                "AND PrsnceTimeDate <= @TillDate AND (EndTimeDate IS NULL OR EndTimeDate >= @FromDate) ORDER BY PrsnceTimeDate",
                r => new EventDataOutOfHome
                {
                    Id = r.Value<int>("ActvtUsrPrsnceId"),
                    StartTime = r.Value<DateTime>("PrsnceTimeDate"),
                    EndTime = r.Value<DateTime?>("EndTimeDate")
                },
                ("PanelId", panelId), ("FromDate", fromDate), ("TillDate", tillDate)));
            return result;
        }

        public IEventData GetLatestActivityForPanelTillDate(int panelId, DateTime tillDate)
        {
            // The last activity strictly before tillDate, or null when there is none.
            return ReadActivities("AND a.DateTime < @Date ORDER BY a.DateTime DESC LIMIT 1", ("PanelId", panelId), ("Date", tillDate)).FirstOrDefault();
        }

        public IEventData GetLatestActivityForPanelFromDate(int panelId, DateTime fromDate)
        {
            // Activities strictly after fromDate are sorted in descending order, so this gives the
            // latest of them rather than the first after fromDate, or null when there is none.
            return ReadActivities("AND a.DateTime > @Date ORDER BY a.DateTime DESC LIMIT 1", ("PanelId", panelId), ("Date", fromDate)).FirstOrDefault();
        }

        /// <summary>Whether the panel has a combined bathroom cluster over the period.</summary>
        public bool CheckForCombinedClusterInPanel(int panelId, DateTime fromDate, DateTime tillDate)
        {
            // True when at least one combined bathroom cluster overlaps the window; since
            // GetReportClusters drops these clusters, this is the only way a caller learns of
            // them.
            return SqlDataAccess.Scalar<bool>(
                "SELECT EXISTS (SELECT 1 FROM ClusterTbl WHERE iCpId = @PanelId AND iDevId = @Combined AND " + Overlapping + ")",
                ("PanelId", panelId), ("Combined", CombinedActivityDevice), ("FromDate", fromDate), ("TillDate", tillDate));
        }

        public IEventData GetLongestActionForCluster(int clusterId)
        {
            // Picks the cluster's action with the longest duration; actions with no end time sort
            // last, so one of them comes back only when no action has both times.
            var rows = SqlDataAccess.Table(
                "SELECT x.iActionId AS ActvtId, x.iDevId AS ActvtDevId, x.StartTime AS DateTime, x.EndTime, d.Label AS sLabel, COALESCE(x.iDevRoomId, 0) AS iDevRoomId " +
                "FROM ActionTbl x LEFT JOIN Devices d ON d.PanelId = x.iCpId AND d.DeviceId = x.iDevRoomId " +
                "WHERE x.iClusterId = @ClusterId ORDER BY x.EndTime - x.StartTime DESC NULLS LAST LIMIT 1",
                ("ClusterId", clusterId)).Rows;
            return EventData.ParseEventDataRows(rows).FirstOrDefault();
        }

        private static EventData[] ReadActivities(string condition, params (string Name, object Value)[] parameters)
        {
            return EventData.ParseEventDataRows(SqlDataAccess.Table(Activities + condition, parameters).Rows);
        }

        /// <summary>A device type's location, as EventData.ParseDataRow reads it (ids past 100 are other rooms).</summary>
        private static ActvtTypes Location(int deviceId) => deviceId > 100 ? ActvtTypes.None : (ActvtTypes)deviceId;
    }
}
