/*
 * Builds a user's monitoring list. Rows come from the data access layer with the service, package
 * and panel filters applied. Each row's open alerts are parsed and narrowed by the requested event
 * types. Only rows that still have an open alert get a movement level and system status. The kept
 * rows then go through item filtering, ordering and sort direction before being returned.
 */
namespace BL.Users.Monitoring;

using LORRITOR.Zeus.Core.Model.Enums;
using WeR.Infrastructure.Entites.Monitoring;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Sort;
using WeR.Infrastructure.Enums.User;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Alerts;
using WeR.Infrastructure.Interfaces.Monitoring;
using WeR.Infrastructure.Interfaces.Reports;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

public partial class MonitoringHanlder : IMonitoringHanlder
{
    private readonly IMonitoringDataAccess _monitoringDataAccess;

    private readonly Logger _logger = new Logger(typeof(MonitoringHanlder), WeRLogicalUnit.BL_Users_Monitoring);

    public MonitoringHanlder(IMonitoringDataAccess monitoringDataAccess)
    {
        _monitoringDataAccess = monitoringDataAccess;
    }

    public List<MonitoringResidentData> GetMonitoring(int userId,
            int vendorId,
            bool? enableActiveService,
            string? servicePackagesFilter,
            List<GetMonitoringEventTypes>? eventTypesFilter,
            List<PanelDeviceTypes>? panelTypeFilter,
            IItemsFilter itemsFilter,
            GetMonitoringOrderByTypes orderType,
            SortDirectionTypes sortType)
    {
        var list = new List<MonitoringResidentData>();

        var monitoringDbData = _monitoringDataAccess.GetMonitoring(userId, vendorId, enableActiveService, servicePackagesFilter, panelTypeFilter);

        foreach (var row in monitoringDbData)
        {
            var item = new MonitoringResidentData(row);

            var openAlerts = ParseAlerts(row.OpenAlertsData);

            openAlerts = FilterOpenAlertsByPreferences(row, openAlerts, eventTypesFilter);

            // A row whose alerts are all filtered out is dropped. An empty result therefore means
            // no row had a matching open alert.
            if (openAlerts.Any())
            {
                item.MovementLevel = this.CalculateMovementLevel(row);

                var systemStatus = calcSystemStatus(row.PanelId, openAlerts);

                this.UpdateSystemStatusInResidentData(item, systemStatus);

                list.Add(item);
            }
        }

        return ManipulateListOfRows(list, itemsFilter, orderType, sortType);
    }

    /// <summary>
    /// The movement level depends on the panel's service package. MoveAlert parses the row's stored
    /// data against its device count. ActivityLevel asks a report resolved from the IoC container
    /// for the user's percentage. Any other package gives 0.
    /// </summary>
    private float CalculateMovementLevel(MonitoringResidentDTO row)
    {
        if (row.PanelServicePackage == PanelServicePackages.MoveAlert)
            return this.ParseMovementLevel(row.MovementLevelData, row.PanelDevicesCount);

        if (row.PanelServicePackage == PanelServicePackages.ActivityLevel)
            return IocManager.Instance.Resolve<IActivityLevelReport>().GetActivityLevelPercentage(row.UserId);

        return 0;
    }

    private void UpdateSystemStatusInResidentData(MonitoringResidentData item, SystemStatus systemStatus)
    {
        // The numeric system state is cast straight to AlertStates, so its values must line up
        // with that enum.
        item.AlertStateType = (AlertStates)systemStatus.iSysState;
        item.AlertSessionId = systemStatus.iActvSession;
        item.AlertSeverity = systemStatus.Severity;
        item.AlarmStatusType = systemStatus.eSysStstus;
        item.AlertNumber = systemStatus.iAlrtNum;
        item.IsAlretExists = systemStatus.alert == null;
        // This stays null when the status carries no alert.
        item.AlertStatusDateTime = systemStatus.alert?.dAlrtStatusDateTime;
    }
}
