using LORRITOR.Zeus.Core.Model.Enums;
using System;
using System.Collections.Generic;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.ADL;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.PanelInformation;
using WeR.Infrastructure.Reports;

namespace WeR.DataAccess.ADL
{
    public class PanelsDataManagerAdl : IPanelsDataManagerAdl
    {
        /// <summary>The resident's steps of each day of the filter's period (its hourly counts added up).</summary>
        public IStepCountReportData GetStepCount(IStepCountReportFilter stepCountReportFilter)
        {
            var result = WeR.Infrastructure.Infrastructure.Ioc.IocManager.Instance.Resolve<IStepCountReportData>();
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
            return SqlDataAccess.QueryFirst(
                "SELECT NoActivityReportInterval, LastActivityFileReceivedUtc, TimeZoneId FROM Panels WHERE PanelId = @PanelId",
                r =>
                {
                    var panel = WeR.Infrastructure.Infrastructure.Ioc.IocManager.Instance.Resolve<IPanelData>();
                    panel.NoActivityReportInterval = r.Value<int?>("NoActivityReportInterval");
                    panel.LastActivityFileReceivedUtc = r.Value<DateTime?>("LastActivityFileReceivedUtc");
                    panel.TimeZoneId = r.Value<int?>("TimeZoneId");
                    return panel;
                },
                ("PanelId", panelId));
        }
        public string GetPanelAccountByCpId(int panelId) => throw new NotImplementedException();
        public void SavePanelStatusLog(int panelId, DateTime panelUtcTime, IEHCP_CP_STATUS_INFO panelStatus) => throw new NotImplementedException();
        public int? GetPanelIdByAccountIdentifier(string accountIdentifier) => throw new NotImplementedException();
        public int? GetPanelIdByResidentCode(string residentCode) => throw new NotImplementedException();
        public string GetAccountNumberByResident(int userId) => throw new NotImplementedException();
        public string GetTimeZoneId(string timeZone) => throw new NotImplementedException();
        public void AddPanelToEverguard(string accountNumber, string panelSerial, string panelType, PanelServicePackages panelServicePackage) => throw new NotImplementedException();
        public bool IsPanelExists(string account) => throw new NotImplementedException();
        public void CreatePanel(ICorePanelInformation panelInfo) => throw new NotImplementedException();
        public IPanelNotifiedState GetPanelNotifiedState(string account) => throw new NotImplementedException();
        public IEnumerable<int> GetPanelIdsList(int startPanelId, int endPanelId) =>
            SqlDataAccess.Query("SELECT PanelId FROM Panels WHERE PanelId BETWEEN @StartPanelId AND @EndPanelId ORDER BY PanelId",
                r => r.Value<int>(0), ("StartPanelId", startPanelId), ("EndPanelId", endPanelId));

        // the panels of the range with activities after startActivityId up to endActivityId, as the analysis reads them
        public IEnumerable<int> GetPanelIdsListByActivitiesRange(int startPanelId, int endPanelId, int startActivityId, int endActivityId) =>
            SqlDataAccess.Query("SELECT PanelId FROM Panels p WHERE PanelId BETWEEN @StartPanelId AND @EndPanelId AND EXISTS "
                + "(SELECT 1 FROM ActvtTbl a WHERE a.CpId = p.PanelId AND a.ActvtId > @StartActivityId AND a.ActvtId <= @EndActivityId) ORDER BY PanelId",
                r => r.Value<int>(0), ("StartPanelId", startPanelId), ("EndPanelId", endPanelId), ("StartActivityId", startActivityId), ("EndActivityId", endActivityId));

        public void UpdatePanelActivityProcessJobFinished(int processId, int taskId) =>
            SqlDataAccess.Execute("INSERT INTO ActivityProcessJobs (ProcessId, TaskId, FinishedUtc) VALUES (@ProcessId, @TaskId, @FinishedUtc) "
                + "ON CONFLICT (ProcessId, TaskId) DO UPDATE SET FinishedUtc = EXCLUDED.FinishedUtc",
                ("ProcessId", processId), ("TaskId", taskId), ("FinishedUtc", DateTime.UtcNow));
        public PanelServicePackages GetPanelServicePackage(int panelId) => throw new NotImplementedException();
        public int GetOutOfHomeDurationFromConfigForTime(DateTime alertTime) => throw new NotImplementedException();
        public IDeviceDetails GetDeviceDetails(int panelId, int deviceNumber, int deviceFamily) => throw new NotImplementedException();
        public string GetDeviceLabelDefault(int deviceNumber) => throw new NotImplementedException();
        public List<IPanelDefaultInstallationData> GetPanelDefaultInstalltionData(int panelId) => throw new NotImplementedException();
        public void SetPanelDefaultInstallationData(int panelId, List<IPanelDefaultInstallationData> panelDefaultInstallationData) => throw new NotImplementedException();
        public void SetPanelDefaultAlertThresholds(int panelId) => throw new NotImplementedException();
        public void ResetPanelAlertThresholds(int panelId) => throw new NotImplementedException();
        public List<IPanelBaseDataAdl> GetPanelLogicalOnlineState(int startPanelId, int endPanelId) => throw new NotImplementedException();
        public void SetPanelOnlineState(int panelId, bool isOnline) => throw new NotImplementedException();
        public void SetPanelOnlineState(string account, bool isOnline) => throw new NotImplementedException();
        public bool CanSendTzCommandToPanel(int panelId, int panelTimeZoneChangeInterval) => throw new NotImplementedException();
        public void UpdatePanelInstallState(int panelId, AdlExpressInstallStatusEnum installStatus) => throw new NotImplementedException();
        public void RemoveEndPointByPanelCommunicationModule(string account, PanelCommunicationModuleTypes communicationModuleType) => throw new NotImplementedException();
        public void UpdateEndPointsByPanelCommunicationModule(string account, IPanelConfigurationCommunicationModule communicationModuleConfiguration) => throw new NotImplementedException();
    }
}
