/*
 * Reads and writes the SQL rows behind panels, devices, activities and alert thresholds through
 * the static SqlDataAccess helpers, with named parameters passed as tuples. Most methods send a
 * single parameterized statement that relies on PostgreSQL features (date_trunc, jsonb, unnest,
 * make_interval, ON CONFLICT) to do the grouping, expansion or upsert in the database. Returned
 * objects are resolved from IocManager and filled from the reader column by column. The
 * online/offline methods share Panels.LastCommunicationUtc and OfflineStateUtcTime:
 * SetPanelOnlineState writes them, and GetPanelLogicalOnlineState picks the panels whose last
 * communication has gone stale while they are still marked online.
 */
using LORRITOR.Zeus.Core.Model.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.ADL;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.PanelInformation;
using WeR.Infrastructure.Reports;
using WeR.Infrastructure.SystemParameters;

namespace WeR.DataAccess.ADL
{
    public class PanelsDataManagerAdl : IPanelsDataManagerAdl
    {
        /// <summary>The resident's steps of each day of the filter's period (its hourly counts added up).</summary>
        public IStepCountReportData GetStepCount(IStepCountReportFilter stepCountReportFilter)
        {
            // The result object comes from the container, and its StepsPerDays is replaced
            // wholesale by the dictionary built below.
            var result = IocManager.Instance.Resolve<IStepCountReportData>();
            // date_trunc folds hourly rows into their midnight key, so rows at 10:00 (300 steps)
            // and 15:00 (200 steps) on one day become a single key with 500. Both date bounds are
            // inclusive. GROUP BY keeps the keys unique for ToDictionary, and days with no rows
            // get no key at all.
            result.StepsPerDays = SqlDataAccess.Query(
                "SELECT date_trunc('day', HourTime) AS Day, SUM(Steps) AS Steps FROM ResidentHourlySteps " +
                "WHERE UserId = @PatientId AND HourTime >= @FromDate AND HourTime <= @TillDate GROUP BY date_trunc('day', HourTime) ORDER BY Day",
                r => (Day: r.Value<DateTime>("Day"), Steps: r.Value<int>("Steps")),
                ("PatientId", stepCountReportFilter.PatientId), ("FromDate", stepCountReportFilter.FromDate), ("TillDate", stepCountReportFilter.TillDate))
                .ToDictionary(o => o.Day, o => o.Steps);
            return result;
        }

        public IPanelData GetPanelDataFromDb(int panelId)
        {
            // The three columns are read as nullable, so a panel with no interval, no activity
            // file or no time zone still maps, with nulls in those fields.
            return SqlDataAccess.QueryFirst(
                "SELECT NoActivityReportInterval, LastActivityFileReceivedUtc, TimeZoneId FROM Panels WHERE PanelId = @PanelId",
                r =>
                {
                    var panel = IocManager.Instance.Resolve<IPanelData>();
                    panel.NoActivityReportInterval = r.Value<int?>("NoActivityReportInterval");
                    panel.LastActivityFileReceivedUtc = r.Value<DateTime?>("LastActivityFileReceivedUtc");
                    panel.TimeZoneId = r.Value<int?>("TimeZoneId");
                    return panel;
                },
                ("PanelId", panelId));
        }
        public string GetPanelAccountByCpId(int panelId) =>
            SqlDataAccess.Scalar<string>("SELECT AccountNumber FROM Panels WHERE PanelId = @PanelId", ("PanelId", panelId));
        /// <summary>
        /// The whole status object is stored as one JSON text column, so its shape in the log
        /// follows the serialized properties of IEHCP_CP_STATUS_INFO.
        /// </summary>
        public void SavePanelStatusLog(int panelId, DateTime panelUtcTime, IEHCP_CP_STATUS_INFO panelStatus) =>
            SqlDataAccess.Execute("INSERT INTO PanelStatusLog (PanelId, PanelUtcTime, Status) VALUES (@PanelId, @PanelUtcTime, @Status)",
                ("PanelId", panelId), ("PanelUtcTime", panelUtcTime), ("Status", JsonConvert.SerializeObject(panelStatus)));
        public int? GetPanelIdByAccountIdentifier(string accountIdentifier)
        {
            return SqlDataAccess.Scalar<int?>("SELECT PanelId FROM Panels WHERE AccountNumber = @Account", ("Account", accountIdentifier));
        }
        /// <summary>
        /// Only users whose Role is 'Resident' match, so a code held by a user with another role
        /// yields no panel.
        /// </summary>
        public int? GetPanelIdByResidentCode(string residentCode) =>
            SqlDataAccess.Scalar<int?>("SELECT pu.PanelId FROM PanelUsers pu JOIN Users u ON u.UserId = pu.UserId AND u.Role = 'Resident' WHERE u.ResidentCode = @ResidentCode",
                ("ResidentCode", residentCode));
        /// <summary>The account of the user's (first) panel.</summary>
        public string GetAccountNumberByResident(int userId)
        {
            // ORDER BY PanelId with LIMIT 1 means that when the user is linked to several panels,
            // "first" is the one with the lowest PanelId.
            return SqlDataAccess.Scalar<string>("SELECT p.AccountNumber FROM PanelUsers pu JOIN Panels p ON p.PanelId = pu.PanelId WHERE pu.UserId = @UserId ORDER BY p.PanelId LIMIT 1", ("UserId", userId));
        }
        /// <summary>The Olson id of the time zone named (by Olson id or name); null when unknown.</summary>
        public string GetTimeZoneId(string timeZone)
        {
            // The one parameter is compared against both columns, so passing a name returns its
            // Olson id and passing an Olson id returns it unchanged. When several rows match, the
            // lowest TimeZoneId wins.
            return SqlDataAccess.Scalar<string>("SELECT OlsonId FROM TimeZones WHERE OlsonId = @TimeZone OR Name = @TimeZone ORDER BY TimeZoneId LIMIT 1", ("TimeZone", timeZone));
        }
        /// <summary>The account's panel, made when missing; the serial and type given replace the panel's, and so does the package.</summary>
        public void AddPanelToEverguard(string accountNumber, string panelSerial, string panelType, PanelServicePackages panelServicePackage)
        {
            // Upserts on AccountNumber. COALESCE keeps the stored serial and type when null is
            // passed: if the stored serial is "A" and the new serial is null, it stays "A".
            // ServicePackage has no COALESCE, so it is always overwritten.
            SqlDataAccess.Execute(
                "INSERT INTO Panels (AccountNumber, PanelSerial, PanelType, ServicePackage) VALUES (@Account, @Serial, @Type, @Package) ON CONFLICT (AccountNumber) DO UPDATE " +
                "SET PanelSerial = COALESCE(EXCLUDED.PanelSerial, Panels.PanelSerial), PanelType = COALESCE(EXCLUDED.PanelType, Panels.PanelType), ServicePackage = EXCLUDED.ServicePackage",
                ("Account", accountNumber), ("Serial", panelSerial), ("Type", panelType), ("Package", panelServicePackage));
        }
        /// <summary>
        /// Existence is decided only by whether the account lookup yields a non-null panel id.
        /// </summary>
        public bool IsPanelExists(string account) => GetPanelIdByAccountIdentifier(account) != null;
        /// <summary>
        /// Unlike AddPanelToEverguard, this is a plain insert. The ON CONFLICT (AccountNumber)
        /// clause there needs a unique index on that column, so inserting an existing account here
        /// fails instead of updating. The device type is stored as its enum name.
        /// </summary>
        public void CreatePanel(ICorePanelInformation panelInfo) =>
            SqlDataAccess.Execute("INSERT INTO Panels (AccountNumber, PanelType, ServicePackage) VALUES (@AccountNumber, @PanelType, @ServicePackage)",
                ("AccountNumber", panelInfo.Account), ("PanelType", panelInfo.DeviceType.ToString()), ("ServicePackage", panelInfo.PanelServicePackage));
        /// <summary>
        /// OfflineStateUtcTime is null while the panel is marked online, because SetOnlineState
        /// clears it on every online call.
        /// </summary>
        public IPanelNotifiedState GetPanelNotifiedState(string account) =>
            SqlDataAccess.QueryFirst("SELECT PanelId, OfflineStateUtcTime FROM Panels WHERE AccountNumber = @AccountNumber", r =>
            {
                var state = IocManager.Instance.Resolve<IPanelNotifiedState>();
                state.PanelId = r.Value<int>("PanelId");
                state.OfflineStateUtcTime = r.Value<DateTime?>("OfflineStateUtcTime");
                return state;
            }, ("AccountNumber", account));

        /// <summary>
        /// BETWEEN includes both ends, so a range of 5 to 5 can return panel 5. Ids come back in
        /// ascending order.
        /// </summary>
        public IEnumerable<int> GetPanelIdsList(int startPanelId, int endPanelId) =>
            SqlDataAccess.Query("SELECT PanelId FROM Panels WHERE PanelId BETWEEN @StartPanelId AND @EndPanelId ORDER BY PanelId",
                r => r.Value<int>(0), ("StartPanelId", startPanelId), ("EndPanelId", endPanelId));

        // the panels of the range with activities after startActivityId up to endActivityId, as the analysis reads them
        public IEnumerable<int> GetPanelIdsListByActivitiesRange(int startPanelId, int endPanelId, int startActivityId, int endActivityId) =>
            SqlDataAccess.Query("SELECT PanelId FROM Panels p WHERE PanelId BETWEEN @StartPanelId AND @EndPanelId AND EXISTS "
                + "(SELECT 1 FROM ActvtTbl a WHERE a.CpId = p.PanelId AND a.ActvtId > @StartActivityId AND a.ActvtId <= @EndActivityId) ORDER BY PanelId",
                r => r.Value<int>(0), ("StartPanelId", startPanelId), ("EndPanelId", endPanelId), ("StartActivityId", startActivityId), ("EndActivityId", endActivityId));

        /// <summary>
        /// The list is serialized to a JSON array and expanded in SQL with jsonb_array_elements.
        /// The keys DeviceTypeId, PanelDeviceId, SigId, ActivityDate and Order must match the
        /// serialized property names, or -&gt;&gt; yields null. An element with no ActivityDate
        /// falls back to panelTime. Rows are inserted in order of each element's Order value.
        /// </summary>
        public void SaveActivities(int panelId, List<IActivitiesServerMessagePayloadSingleActivity> activities, DateTime panelTime) =>
            SqlDataAccess.Execute("INSERT INTO ActvtTbl (CpId, ActvtDevId, iDevRoomId, ActvtSigId, DateTime) SELECT @PanelId, (a->>'DeviceTypeId')::int, (a->>'PanelDeviceId')::int, " +
                "(a->>'SigId')::int, COALESCE((a->>'ActivityDate')::timestamp, @PanelTime) FROM jsonb_array_elements(CAST(@Activities AS jsonb)) a ORDER BY (a->>'Order')::int",
                ("PanelId", panelId), ("PanelTime", panelTime), ("Activities", JsonConvert.SerializeObject(activities)));

        /// <summary>
        /// Upsert keyed on (ProcessId, TaskId): calling again for the same pair only moves
        /// FinishedUtc to the latest time.
        /// </summary>
        public void UpdatePanelActivityProcessJobFinished(int processId, int taskId) =>
            SqlDataAccess.Execute("INSERT INTO ActivityProcessJobs (ProcessId, TaskId, FinishedUtc) VALUES (@ProcessId, @TaskId, @FinishedUtc) "
                + "ON CONFLICT (ProcessId, TaskId) DO UPDATE SET FinishedUtc = EXCLUDED.FinishedUtc",
                ("ProcessId", processId), ("TaskId", taskId), ("FinishedUtc", DateTime.UtcNow));
        public PanelServicePackages GetPanelServicePackage(int panelId) =>
            SqlDataAccess.Scalar<PanelServicePackages>("SELECT ServicePackage FROM Panels WHERE PanelId = @PanelId", ("PanelId", panelId));
        /// <summary>The minutes out of home after which a panel alerts, at the time of day of <paramref name="alertTime"/>; 0 when none is set.</summary>
        public int GetOutOfHomeDurationFromConfigForTime(DateTime alertTime) => SqlDataAccess.Scalar<int>(
            "SELECT Minutes FROM OutOfHomeDurations WHERE CAST(@Time AS time) >= FromTime AND CAST(@Time AS time) < ToTime", ("Time", alertTime));
        /// <summary>
        /// DeviceId is matched against deviceNumber, and all three keys must match for a row.
        /// </summary>
        public IDeviceDetails GetDeviceDetails(int panelId, int deviceNumber, int deviceFamily)
        {
            return SqlDataAccess.QueryFirst("SELECT Label FROM Devices WHERE PanelId = @PanelId AND DeviceId = @DeviceId AND DeviceFamily = @DeviceFamily", r =>
            {
                var details = IocManager.Instance.Resolve<IDeviceDetails>();
                details.DeviceLabel = r.Value<string>("Label");
                return details;
            }, ("PanelId", panelId), ("DeviceId", deviceNumber), ("DeviceFamily", deviceFamily));
        }
        /// <summary>
        /// Default labels depend only on the device number, not on the panel or its type.
        /// </summary>
        public string GetDeviceLabelDefault(int deviceNumber) =>
            SqlDataAccess.Scalar<string>("SELECT Label FROM DefaultDeviceLabels WHERE DeviceNumber = @DeviceNumber", ("DeviceNumber", deviceNumber));
        /// <summary>The default devices of the panel's type.</summary>
        public List<IPanelDefaultInstallationData> GetPanelDefaultInstalltionData(int panelId)
        {
            // The default set is picked by joining on the panel's PanelType, so panels of the same
            // type get the same devices, ordered by activity type.
            return SqlDataAccess.Query(
                "SELECT d.ActivityType, d.Label FROM PanelDefaultInstallationData d JOIN Panels p ON p.PanelType = d.PanelType WHERE p.PanelId = @PanelId ORDER BY d.ActivityType",
                r =>
                {
                    var device = IocManager.Instance.Resolve<IPanelDefaultInstallationData>();
                    device.ActivityType = r.Value<ActvtTypes>("ActivityType");
                    device.Label = r.Value<string>("Label");
                    return device;
                }, ("PanelId", panelId));
        }
        /// <summary>Gives the panel the devices, those of an activity type it has no device of yet.</summary>
        public void SetPanelDefaultInstallationData(int panelId, List<IPanelDefaultInstallationData> panelDefaultInstallationData)
        {
            // unnest pairs the two arrays position by position. Both are built from the same list
            // in the same order, so ActivityTypes[i] goes with Labels[i]. NOT EXISTS sees only
            // rows that existed before the statement: if the panel has type 3 and the list holds 3
            // and 5, only 5 is inserted, but a type repeated within the list itself is inserted
            // more than once.
            SqlDataAccess.Execute(
                "INSERT INTO Devices (PanelId, ActivityType, Label, CreatedUtc, UpdatedUtc) " +
                "SELECT @PanelId, d.ActivityType, d.Label, now() AT TIME ZONE 'utc', now() AT TIME ZONE 'utc' FROM unnest(@ActivityTypes, @Labels) AS d(ActivityType, Label) " +
                "WHERE NOT EXISTS (SELECT 1 FROM Devices e WHERE e.PanelId = @PanelId AND e.ActivityType = d.ActivityType)",
                ("PanelId", panelId), ("ActivityTypes", panelDefaultInstallationData.Select(o => (int)o.ActivityType).ToArray()),
                ("Labels", panelDefaultInstallationData.Select(o => o.Label).ToArray()));
        }
        /// <summary>Gives the panel the default alert thresholds (DefultActvtSceDataTable) of the devices it has none for.</summary>
        public void SetPanelDefaultAlertThresholds(int panelId) => SqlDataAccess.Execute(
            "INSERT INTO ActvtSceDataTbl (iCpId, iDevId, iAlertType, iParm1) SELECT @PanelId, d.iDevId, d.iAlertType, d.iParm1 FROM DefultActvtSceDataTable d " +
            "WHERE NOT EXISTS (SELECT 1 FROM ActvtSceDataTbl s WHERE s.iCpId = @PanelId AND s.iDevId = d.iDevId AND s.iAlertType = d.iAlertType)", ("PanelId", panelId));
        /// <summary>
        /// Deletes every threshold of the panel. Calling SetPanelDefaultAlertThresholds afterwards
        /// leaves exactly the default set, because its NOT EXISTS then skips nothing.
        /// </summary>
        public void ResetPanelAlertThresholds(int panelId) => SqlDataAccess.Execute("DELETE FROM ActvtSceDataTbl WHERE iCpId = @PanelId", ("PanelId", panelId));
        /// <summary>The panels of the range still marked online whose last communication is older than the system parameter
        /// PanelOfflineAdl/Default/PanelOfflineAfterMinutes.</summary>
        public List<IPanelBaseDataAdl> GetPanelLogicalOnlineState(int startPanelId, int endPanelId)
        {
            // The limit in minutes is loaded on every call, so a change to the system parameter
            // applies from the next scan.
            new SystemParametersDataAccess().Load(new SystemParameterKey("PanelOfflineAfterMinutes", "PanelOfflineAdl"), out int minutes);
            // Panels already marked offline are excluded by OfflineStateUtcTime IS NULL, and the
            // comparison is made in UTC. With 30 minutes, a last communication at 10:00 UTC is
            // selected at 10:45 but not at 10:20. A null LastCommunicationUtc makes the comparison
            // null, so such a panel is never selected.
            return SqlDataAccess.Query(
                "SELECT PanelId, PanelSerial FROM Panels WHERE PanelId BETWEEN @StartPanelId AND @EndPanelId AND OfflineStateUtcTime IS NULL " +
                "AND LastCommunicationUtc < now() AT TIME ZONE 'utc' - make_interval(mins => @Minutes) ORDER BY PanelId",
                r =>
                {
                    var panel = IocManager.Instance.Resolve<IPanelBaseDataAdl>();
                    panel.PanelId = r.Value<int>("PanelId");
                    panel.PanelSerial = r.Value<string>("PanelSerial");
                    return panel;
                }, ("StartPanelId", startPanelId), ("EndPanelId", endPanelId), ("Minutes", minutes));
        }
        /// <summary>
        /// Both overloads share one UPDATE and differ only in the fixed WHERE text, with the key
        /// passed as a parameter. An online call stamps LastCommunicationUtc, which is what
        /// GetPanelLogicalOnlineState measures staleness from. Repeated offline calls keep the
        /// first offline time.
        /// </summary>
        public void SetPanelOnlineState(int panelId, bool isOnline) => SetOnlineState("PanelId = @Key", panelId, isOnline);
        public void SetPanelOnlineState(string account, bool isOnline) => SetOnlineState("AccountNumber = @Key", account, isOnline);
        /// <summary>False while a time-zone command was sent to the panel less than the interval (minutes) ago.</summary>
        public bool CanSendTzCommandToPanel(int panelId, int panelTimeZoneChangeInterval) => SqlDataAccess.Scalar<bool>(
            "SELECT NOT EXISTS (SELECT 1 FROM ServerCommands WHERE PanelId = @PanelId AND CommandCode = 'ModifyPanelTimeZoneData' " +
            "AND SentUtc > now() AT TIME ZONE 'utc' - make_interval(mins => @Interval))", ("PanelId", panelId), ("Interval", panelTimeZoneChangeInterval));
        /// <summary>
        /// The status is stored as its enum name, so renaming an enum member changes the stored
        /// text.
        /// </summary>
        public void UpdatePanelInstallState(int panelId, AdlExpressInstallStatusEnum installStatus) =>
            SqlDataAccess.Execute("UPDATE Panels SET InstallStatus = @InstallStatus WHERE PanelId = @PanelId", ("InstallStatus", installStatus.ToString()), ("PanelId", panelId));
        /// <summary>
        /// Treats CommunicationEndPoints as a bit set and clears only the module's bits: 0b0110
        /// &amp; ~0b0010 gives 0b0100. Other modules are left as they were.
        /// </summary>
        public void RemoveEndPointByPanelCommunicationModule(string account, PanelCommunicationModuleTypes communicationModuleType) =>
            SqlDataAccess.Execute("UPDATE Panels SET CommunicationEndPoints = CommunicationEndPoints & ~@Module WHERE AccountNumber = @AccountNumber",
                ("Module", communicationModuleType), ("AccountNumber", account));
        /// <summary>
        /// Unlike the removal above, this replaces the whole bit set with the modules currently
        /// reported as working.
        /// </summary>
        public void UpdateEndPointsByPanelCommunicationModule(string account, IPanelConfigurationCommunicationModule communicationModuleConfiguration) =>
            SqlDataAccess.Execute("UPDATE Panels SET CommunicationEndPoints = @Modules WHERE AccountNumber = @AccountNumber",
                ("Modules", communicationModuleConfiguration.GetCurrentlyWorkingCommunicationModules()), ("AccountNumber", account));

        /// <summary>Marks the panel (of the condition on @Key) online (its last communication now) or offline (since now, unless it already was).</summary>
        private static void SetOnlineState(string condition, object key, bool isOnline) =>
            SqlDataAccess.Execute("UPDATE Panels SET LastCommunicationUtc = CASE WHEN @IsOnline THEN now() AT TIME ZONE 'utc' ELSE LastCommunicationUtc END, " +
                "OfflineStateUtcTime = CASE WHEN @IsOnline THEN NULL ELSE COALESCE(OfflineStateUtcTime, now() AT TIME ZONE 'utc') END " +
                $"WHERE {condition}", ("IsOnline", isOnline), ("Key", key));
    }
}
