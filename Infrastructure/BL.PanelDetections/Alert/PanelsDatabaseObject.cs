using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using WeR.DataAccess;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Panels;
using WeR.Infrastructure.ServicePackages;

namespace BL.PanelDetections.Alert
{
    public class PanelsDatabaseObject : IPanelsDataManager
    {
        /// <summary>The account plan of the panel's account; null when it has none.</summary>
        public PanelServicePackage GetAccountPlan(int panelId) => SqlDataAccess.QueryFirst(
            "SELECT sp.ServicePackageId, sp.PackageOrder FROM Panels p JOIN Accounts a ON a.AccountNumber = p.AccountNumber " +
            "JOIN ServicePackages sp ON sp.ServicePackageId = a.ServicePackageId WHERE p.PanelId = @PanelId", ReadPlan, ("PanelId", panelId));
        /// <summary>The account plan, if the vendor of the panel's account offers it; null otherwise.</summary>
        public PanelServicePackage GetAccountPlanById(int panelId, int packageId) => SqlDataAccess.QueryFirst(
            $"SELECT sp.ServicePackageId, sp.PackageOrder {AvailablePlans} AND sp.ServicePackageId = @PackageId", ReadPlan, ("PanelId", panelId), ("PackageId", packageId));
        /// <summary>Gives the panel's account the plan, closing the panel's plan history at the change and opening the new plan's.</summary>
        public void SetAccountPlan(int panelId, int packageId) => SqlDataAccess.Execute(
            "WITH closed AS (UPDATE ServicePackageHistory SET ToUtc = now() AT TIME ZONE 'utc' WHERE PanelId = @PanelId AND ToUtc IS NULL), " +
            "opened AS (INSERT INTO ServicePackageHistory (PanelId, ServicePackageId, FromUtc) VALUES (@PanelId, @PackageId, now() AT TIME ZONE 'utc')) " +
            "UPDATE Accounts SET ServicePackageId = @PackageId WHERE AccountNumber = (SELECT AccountNumber FROM Panels WHERE PanelId = @PanelId)",
            ("PanelId", panelId), ("PackageId", packageId));
        /// <summary>The plans the vendor of the panel's account offers, and those every vendor offers, lesser first.</summary>
        public List<PanelServicePackageBase> GetAvailableAccountPlans(int panelId) => SqlDataAccess.Query<PanelServicePackageBase>(
            $"SELECT sp.ServicePackageId, sp.PackageOrder {AvailablePlans} ORDER BY sp.PackageOrder", ReadPlan, ("PanelId", panelId));
        /// <summary>For each panel of the group (the panels of a vendor's accounts) and plan: the days of the period it had the plan.</summary>
        public DataTable GetAccountPlansHistoryDays(int panelGroupId, ServicePackageHistoryFilterParameters filterParameters) => SqlDataAccess.Table(
            "SELECT h.PanelId, p.AccountNumber, h.ServicePackageId, " +
            "SUM(LEAST(COALESCE(h.ToUtc, now() AT TIME ZONE 'utc'), @ToDate)::date - GREATEST(h.FromUtc, @FromDate)::date) AS Days " +
            $"{HistoryOfGroup} GROUP BY h.PanelId, p.AccountNumber, h.ServicePackageId ORDER BY h.PanelId, h.ServicePackageId",
            ("PanelGroupId", panelGroupId), ("FromDate", filterParameters.FromDate), ("ToDate", filterParameters.ToDate));
        /// <summary>For each panel of the group (the panels of a vendor's accounts): the plans it had in the period, from when until when.</summary>
        public DataTable GetAccountPlansHistoryDates(int panelGroupId, ServicePackageHistoryFilterParameters filterParameters) => SqlDataAccess.Table(
            $"SELECT h.PanelId, p.AccountNumber, h.ServicePackageId, h.FromUtc, h.ToUtc {HistoryOfGroup} ORDER BY h.PanelId, h.FromUtc",
            ("PanelGroupId", panelGroupId), ("FromDate", filterParameters.FromDate), ("ToDate", filterParameters.ToDate));

        private const string AvailablePlans = "FROM ServicePackages sp WHERE (sp.VendorId IS NULL OR sp.VendorId = " +
            "(SELECT a.VendorId FROM Panels p JOIN Accounts a ON a.AccountNumber = p.AccountNumber WHERE p.PanelId = @PanelId))";

        private const string HistoryOfGroup = "FROM ServicePackageHistory h JOIN Panels p ON p.PanelId = h.PanelId JOIN Accounts a ON a.AccountNumber = p.AccountNumber " +
            "WHERE a.VendorId = @PanelGroupId AND h.FromUtc < @ToDate AND (h.ToUtc IS NULL OR h.ToUtc > @FromDate)";

        private static PanelServicePackage ReadPlan(SqlDataReader r) =>
            new PanelServicePackage { Id = r.Value<int>("ServicePackageId"), Order = r.Value<int>("PackageOrder") };
        public IList<PanelCapability> GetPanelCapabilities(int panelId) => throw new NotImplementedException();
        public PanelConfigurationCollection GetPanelConfigurations(int panelId) => throw new NotImplementedException();
        public void SetPanelConfigurations(int panelId, PanelConfigurationCollection panelConfigurations) => throw new NotImplementedException();
        public PanelInfo GetPanelInfoById(int panelId) => throw new NotImplementedException();
        public List<UserPanelInfo> GetPanelInfoByUserEmail(string userName) => throw new NotImplementedException();
        public void SetDefaultPanel(string userName, int panelId) => throw new NotImplementedException();
        public DataTable PanelRegistrationValidationData(string panelSerialNumber) => throw new NotImplementedException();
        public void RemoveUnavailablePushToken(string expiredDeviceSubscriptionId) => throw new NotImplementedException();
    }
}
