/*
 * Reads a resident's day story data with SqlDataAccess.Query, mapping each row into an object
 * resolved from the container and returning rows ordered by DeviceId or by time. GetDevices,
 * GetOutOfHome and GetPoSA find the resident's panels through the PatientPanel subquery, while
 * GetRawActivities filters by the panel id it is given. GetOutOfHome and GetPoSA keep periods that
 * overlap the window, open ones included, without clipping them to it. Times come back as stored;
 * ReportActivityLevelExpressAdl shifts GetPoSA's periods to server time afterwards.
 */
using System;
using System.Collections.Generic;
using WeR.DataAccess;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Reports;

namespace BL.Settings.Adl
{
    /// <summary>
    /// What the family day story reads of a resident's panel (PanelUsers): its devices, its out-of-home periods
    /// (ActvtUsrPrsnceTbl), its devices' periods of activity (ClusterTbl) and raw activities (ActvtTbl). An activity's
    /// device is the panel's device numbered as its room (iDevRoomId), its type the activity device type (ActvtTypes).
    /// </summary>
    public class ReportDayStoryAdl : IReportDayStoryAdl
    {
        private const string PatientPanel = "(SELECT PanelId FROM PanelUsers WHERE UserId = @PatientId)";

        public List<IDayStoryDeviceData> GetDevices(int patientId)
        {
            return SqlDataAccess.Query(
                "SELECT DeviceId, ActivityType, HardwareType FROM Devices WHERE PanelId IN " + PatientPanel + " ORDER BY DeviceId",
                r =>
                {
                    var device = IocManager.Instance.Resolve<IDayStoryDeviceData>();
                    device.DeviceId = r.Value<int>("DeviceId");
                    device.ActivityType = r.Value<ActvtTypes>("ActivityType");
                    device.HardwareDeviceType = r.Value<AdlHardwareDeviceTypeEnum>("HardwareType");
                    return device;
                },
                ("PatientId", patientId));
        }

        /// <summary>
        /// Overlap test traced for a window of 08:00 to 12:00: an absence from 07:00 to 09:00 and
        /// an open one from 11:00 are kept, one from 06:00 to 07:30 is dropped; only rows with
        /// bIsAtHome = 0 count.
        /// </summary>
        public List<IOutOfHomeRecord> GetOutOfHome(int patientId, DateTime fromDate, DateTime tillDate)
        {
            return SqlDataAccess.Query(
                "SELECT PrsnceTimeDate, EndTimeDate FROM ActvtUsrPrsnceTbl WHERE CpId IN " + PatientPanel + " AND bIsAtHome = 0 " +
                "AND PrsnceTimeDate <= @TillDate AND (EndTimeDate IS NULL OR EndTimeDate >= @FromDate) ORDER BY PrsnceTimeDate",
                r =>
                {
                    var outOfHome = IocManager.Instance.Resolve<IOutOfHomeRecord>();
                    outOfHome.Started = r.Value<DateTime>("PrsnceTimeDate");
                    // Started is not clipped, so a kept period may begin before fromDate.
                    outOfHome.Ended = r.Value<DateTime?>("EndTimeDate") ?? tillDate; // still open: closed at the report's end
                    return outOfHome;
                },
                ("PatientId", patientId), ("FromDate", fromDate), ("TillDate", tillDate));
        }

        /// <summary>
        /// Same overlap rule as GetOutOfHome, but an open period keeps a null Ended here.
        /// </summary>
        public List<IPanelPoSABaseDataAdl> GetPoSA(int patientId, DateTime fromDate, DateTime tillDate)
        {
            return SqlDataAccess.Query(
                "SELECT k.iDevRoomId, k.iDevId, d.Label, k.StartTime, k.EndTime FROM ClusterTbl k " +
                "LEFT JOIN Devices d ON d.PanelId = k.iCpId AND d.DeviceId = k.iDevRoomId " +
                "WHERE k.iCpId IN " + PatientPanel + " AND k.StartTime <= @TillDate AND (k.EndTime IS NULL OR k.EndTime >= @FromDate) ORDER BY k.StartTime",
                r =>
                {
                    var posa = IocManager.Instance.Resolve<IPanelPoSABaseDataAdl>();
                    posa.DeviceId = r.Value<int>("iDevRoomId");
                    posa.ActivityType = r.Value<ActvtTypes>("iDevId");
                    // The LEFT JOIN leaves Label null when the panel has no device with that room
                    // number, while DeviceId is still set.
                    posa.DeviceLabel = r.Value<string>("Label");
                    posa.Started = r.Value<DateTime?>("StartTime");
                    posa.Ended = r.Value<DateTime?>("EndTime");
                    return posa;
                },
                ("PatientId", patientId), ("FromDate", fromDate), ("TillDate", tillDate));
        }

        /// <summary>
        /// Both bounds are inclusive, so an activity stamped exactly at fromDate or tillDate is
        /// kept.
        /// </summary>
        public List<IRawActivityRecord> GetRawActivities(int patientId, DateTime fromDate, DateTime tillDate, int panelId)
        {
            return SqlDataAccess.Query(
                "SELECT a.iDevRoomId, a.ActvtDevId, d.Label, a.DateTime, a.ActvtSigId FROM ActvtTbl a " +
                "LEFT JOIN Devices d ON d.PanelId = a.CpId AND d.DeviceId = a.iDevRoomId " +
                "WHERE a.CpId = @PanelId AND a.DateTime >= @FromDate AND a.DateTime <= @TillDate ORDER BY a.DateTime",
                r =>
                {
                    var activity = IocManager.Instance.Resolve<IRawActivityRecord>();
                    activity.DeviceId = r.Value<int>("iDevRoomId");
                    activity.ActivityType = r.Value<ActvtTypes>("ActvtDevId");
                    activity.DeviceLabel = r.Value<string>("Label");
                    activity.Started = r.Value<DateTime?>("DateTime");
                    // Read as int? so a missing signal id becomes null; only Started is set, since
                    // each activity is a single moment.
                    activity.ActivitySignalId = r.Value<int?>("ActvtSigId");
                    return activity;
                },
                ("PanelId", panelId), ("FromDate", fromDate), ("TillDate", tillDate));
        }
    }
}
