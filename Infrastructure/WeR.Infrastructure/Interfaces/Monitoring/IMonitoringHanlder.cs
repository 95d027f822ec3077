using WeR.Infrastructure.Entites.Monitoring;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Sort;
using WeR.Infrastructure.Enums.User;

namespace WeR.Infrastructure.Interfaces.Monitoring
{
    /// <summary>
    /// The monitoring list: the residents with open alerts and their system status.
    /// </summary>
    public interface IMonitoringHanlder
    {
        List<MonitoringResidentData> GetMonitoring(int userId, int vendorId, bool? enableActiveService, string servicePackagesFilter, List<GetMonitoringEventTypes> eventTypesFilter,
            List<PanelDeviceTypes> panelTypeFilter, IItemsFilter itemsFilter, GetMonitoringOrderByTypes orderType, SortDirectionTypes sortType);
    }
}
