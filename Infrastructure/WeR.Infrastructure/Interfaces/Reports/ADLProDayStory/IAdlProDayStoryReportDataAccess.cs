/*
 * Reads a panel's stored report inputs: device settings, combined rooms, activities, clusters,
 * unknown clusters, data-lost and out-of-home periods, and single events near a date.
 */
using System;
using System.Collections.Generic;
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IAdlProDayStoryReportDataAccess
    {
        int GetPanelIdByPatientId(int patientId);
        IActivityDeviceLogicConfigurationCollection GetDeviceConfigurationForPanel(int panelId);
        IPanelCombinedInstalltionCollection GetPanelCombinedRooms(int panelId);
        IDailyReportActivityCollection GetReportActivities(int panelId, DateTime fromDate, DateTime tillDate);
        /// <summary>
        /// Takes both patient and panel ids, like GetReportUnknownClusters, and is the only read
        /// that takes the activity-type filter.
        /// </summary>
        IDailyReportClusterCollection GetReportClusters(int patientId, int panelId, DateTime fromDate, DateTime tillDate, IEnumerable<ActvtTypes> deviceTypeFilter);
        IDailyReportUnknownClusterCollection GetReportUnknownClusters(int patientId, int panelId, DateTime fromDate, DateTime tillDate);
        IEventDataLostCollection GetDataLostPeriodRowsFromDB(int panelId, DateTime fromDate, DateTime tillDate);
        IOutOfHomeCollection GetAllOOHDataFromTable(int panelId, DateTime fromDate, DateTime tillDate);
        /// <summary>
        /// Returns one event rather than a collection. This method and the next differ only in
        /// using the date as a till or a from bound.
        /// </summary>
        IEventData GetLatestActivityForPanelTillDate(int panelId, DateTime tillDate);
        IEventData GetLatestActivityForPanelFromDate(int panelId, DateTime fromDate);
        bool CheckForCombinedClusterInPanel(int panelId, DateTime fromDate, DateTime tillDate);
        /// <summary>
        /// Keyed by cluster id alone, with no panel or date bounds.
        /// </summary>
        IEventData GetLongestActionForCluster(int clusterId);
    }
}
