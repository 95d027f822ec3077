using System;
using System.Collections.Generic;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

namespace BL.Reports.AdlProDayStoryReport
{
    public class AdlProDayStoryReportDataAccess : IAdlProDayStoryReportDataAccess
    {
        public int GetPanelIdByPatientId(int patientId) => throw new NotImplementedException();
        public IActivityDeviceLogicConfigurationCollection GetDeviceConfigurationForPanel(int panelId) => throw new NotImplementedException();
        public IPanelCombinedInstalltionCollection GetPanelCombinedRooms(int panelId) => throw new NotImplementedException();
        public IDailyReportActivityCollection GetReportActivities(int panelId, DateTime fromDate, DateTime tillDate) => throw new NotImplementedException();
        public IDailyReportClusterCollection GetReportClusters(int patientId, int panelId, DateTime fromDate, DateTime tillDate, IEnumerable<ActvtTypes> deviceTypeFilter) => throw new NotImplementedException();
        public IDailyReportUnknownClusterCollection GetReportUnknownClusters(int patientId, int panelId, DateTime fromDate, DateTime tillDate) => throw new NotImplementedException();
        public IEventDataLostCollection GetDataLostPeriodRowsFromDB(int panelId, DateTime fromDate, DateTime tillDate) => throw new NotImplementedException();
        public IOutOfHomeCollection GetAllOOHDataFromTable(int panelId, DateTime fromDate, DateTime tillDate) => throw new NotImplementedException();
        public IEventData GetLatestActivityForPanelTillDate(int panelId, DateTime tillDate) => throw new NotImplementedException();
        public IEventData GetLatestActivityForPanelFromDate(int panelId, DateTime fromDate) => throw new NotImplementedException();
        public bool CheckForCombinedClusterInPanel(int panelId, DateTime fromDate, DateTime tillDate) => throw new NotImplementedException();
        public IEventData GetLongestActionForCluster(int clusterId) => throw new NotImplementedException();
    }
}
