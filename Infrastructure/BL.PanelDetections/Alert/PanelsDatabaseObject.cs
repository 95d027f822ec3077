using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using WeR.DataAccess;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Interfaces.Users;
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
        public IList<PanelCapability> GetPanelCapabilities(int panelId) => SqlDataAccess.Query(
            "SELECT CapabilityType, Enabled FROM PanelCapabilities WHERE PanelId = @PanelId ORDER BY CapabilityType",
            r => new PanelCapability { PanelCapabilityType = r.Value<PanelCapabilities>("CapabilityType"), Enabled = r.Value<bool>("Enabled") }, ("PanelId", panelId));
        public PanelConfigurationCollection GetPanelConfigurations(int panelId)
        {
            var configurations = new PanelConfigurationCollection();
            configurations.AddRange(SqlDataAccess.Query("SELECT ConfigurationType, Value FROM PanelConfigurations WHERE PanelId = @PanelId ORDER BY ConfigurationType",
                r => new PanelConfiguration { PanelConfigurationType = r.Value<PanelConfigurationTypes>("ConfigurationType"), PanelConfigurationValue = r.Value<string>("Value") }, ("PanelId", panelId)));
            return configurations;
        }
        /// <summary>Keeps the items' values (invariant text) as the panel's, over its earlier values of the same items.</summary>
        public void SetPanelConfigurations(int panelId, PanelConfigurationCollection panelConfigurations) => SqlDataAccess.Execute(
            "INSERT INTO PanelConfigurations (PanelId, ConfigurationType, Value) SELECT @PanelId, c->>'Type', c->>'Value' FROM jsonb_array_elements(CAST(@Items AS jsonb)) c " +
            "ON CONFLICT (PanelId, ConfigurationType) DO UPDATE SET Value = EXCLUDED.Value", ("PanelId", panelId), ("Items", JsonConvert.SerializeObject(panelConfigurations.Select(o =>
                new { Type = o.PanelConfigurationType.ToString(), Value = Convert.ToString(o.PanelConfigurationValue, CultureInfo.InvariantCulture) }))));
        /// <summary>The panel and its group (the vendor of its account, 0 when none); null when there is no such panel.</summary>
        public PanelInfo GetPanelInfoById(int panelId) => SqlDataAccess.QueryFirst(
            "SELECT p.PanelId, a.VendorId FROM Panels p LEFT JOIN Accounts a ON a.AccountNumber = p.AccountNumber WHERE p.PanelId = @PanelId",
            r => new PanelInfo { PanelId = r.Value<int>("PanelId"), GroupId = r.Value<int>("VendorId") }, ("PanelId", panelId));
        /// <summary>The panels of the user (by user name) with the user's role, whether each is the user's default, and when each was registered and deleted.</summary>
        public List<UserPanelInfo> GetPanelInfoByUserEmail(string userName) => SqlDataAccess.Query(
            "SELECT pu.PanelId, pu.IsDefault, p.DeletedDate, p.RegistrationDate, u.Role FROM PanelUsers pu JOIN Users u ON u.UserId = pu.UserId " +
            "JOIN Panels p ON p.PanelId = pu.PanelId WHERE u.UserName = @UserName ORDER BY pu.PanelId",
            r => new UserPanelInfo { PanelId = r.Value<int>("PanelId"), IsDefault = r.Value<bool>("IsDefault"), DeletedDate = r.Value<DateTime?>("DeletedDate"),
                RegisterationDate = r.Value<DateTime?>("RegistrationDate"), Roles = r.Value<AdlUserRolesEnum>("Role") }, ("UserName", userName));
        /// <summary>Makes the panel the user's only default panel.</summary>
        public void SetDefaultPanel(string userName, int panelId) => SqlDataAccess.Execute(
            "UPDATE PanelUsers pu SET IsDefault = (pu.PanelId = @PanelId) FROM Users u WHERE u.UserId = pu.UserId AND u.UserName = @UserName",
            ("UserName", userName), ("PanelId", panelId));
        /// <summary>One row for the panel of the serial (none when there is no such panel): PanelExists, PanelConnected, IsSuspended, RegistrationDate.</summary>
        public DataTable PanelRegistrationValidationData(string panelSerialNumber) => SqlDataAccess.Table(
            "SELECT 1 AS PanelExists, OfflineStateUtcTime IS NULL AS PanelConnected, IsSuspended, RegistrationDate FROM Panels WHERE PanelSerial = @Serial ORDER BY PanelId LIMIT 1",
            ("Serial", panelSerialNumber));
        /// <summary>Forgets the push token that the push service no longer knows.</summary>
        public void RemoveUnavailablePushToken(string expiredDeviceSubscriptionId) =>
            IocManager.Instance.Resolve<INotificationsDataAccess>().RemoveTokens(new List<string> { expiredDeviceSubscriptionId });
    }
}
