/*
 * Sets a panel's package (answering with a bool), reads its current package and the packages open
 * to it, and returns a panel group's package history as DataTables from two queries, Days and
 * Dates, both taking the same filter parameters.
 */
using System.Collections.Generic;
using System.Data;
using WeR.Infrastructure.ServicePackages;

namespace WeR.Infrastructure.Interfaces.ServicePackages
{
    /// <summary>
    /// The service packages of panels.
    /// </summary>
    public interface IServicePackagesHandler
    {
        bool SetServicePackage(int panelId, int packageId);
        PanelServicePackage GetServicePackage(int panelId);
        List<PanelServicePackageBase> GetAvailableServicePackages(int panelId);
        DataTable GetServicePackageHistoryDays(int panelGroupId, ServicePackageHistoryFilterParameters filterParameters);
        DataTable GetServicePackageHistoryDates(int panelGroupId, ServicePackageHistoryFilterParameters filterParameters);
    }
}
