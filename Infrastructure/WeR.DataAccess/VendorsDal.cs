/*
 * Reads vendors, their settings and their service packages. Both GetVendor overloads join a
 * one-to-many detail table (names by language, or account statuses), get one row per detail, and
 * fold the rows into one Vendor whose name and external id come from the first row; no rows gives
 * null. The two settings lookups share ReadSettings, which reads columns by name from s.*.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using BL.Maintenance.ServicePackages;
using BL.Settings.Adl;
using BL.Settings.Vendor;
using BL.Users.Account;
using WeR.Infrastructure.Interfaces.ServicePackages;
using WeR.Infrastructure.Interfaces.Vendors;
using WeR.Infrastructure.ServicePackages;

namespace WeR.DataAccess
{
    public class VendorsDal : IVendorsDal
    {
        /// <summary>The vendor, with its name in each language when asked; null when there is no such vendor.</summary>
        public IVendor GetVendor(int vendorId, bool loadVendorNames)
        {
            // @LoadNames sits in the LEFT JOIN's condition. When it is false no name joins, and
            // the vendor still comes back as one row with a null LanguageId. When it is true and
            // the vendor has names in languages 1 and 2, it comes back as two rows.
            var rows = SqlDataAccess.Query(
                "SELECT v.VendorName, v.VendorExternalId, n.LanguageId, n.Name FROM Vendors v LEFT JOIN VendorNames n ON n.VendorId = v.VendorId AND @LoadNames WHERE v.VendorId = @VendorId",
                r => (Name: r.Value<string>("VendorName"), ExternalId: r.Value<string>("VendorExternalId"), LanguageId: r.Value<int?>("LanguageId"), LocalName: r.Value<string>("Name")),
                ("LoadNames", loadVendorNames), ("VendorId", vendorId));
            // Because the join is LEFT, no rows means there is no vendor with that id.
            if (rows.Count == 0)
                return null;
            var names = new VendorNames();
            // Rows with a null LanguageId are the vendor's row without a name and add nothing, so
            // a vendor with no names gets an empty VendorNames.
            foreach (var row in rows.Where(o => o.LanguageId.HasValue))
                names.Names[row.LanguageId.Value] = row.LocalName;
            return new Vendor { VendorName = rows[0].Name, VendorExternalId = rows[0].ExternalId, VendorNames = names };
        }
        /// <summary>The account's vendor with its account statuses; null when there is no such account.</summary>
        public IVendor GetVendor(string accountNumber)
        {
            // Accounts and Vendors join inner, so an account without a vendor gives no rows. A
            // vendor with no statuses gives one row whose DisplayName is null.
            var rows = SqlDataAccess.Query(
                "SELECT v.VendorName, v.VendorExternalId, s.DisplayName, s.IsDefault FROM Accounts a JOIN Vendors v ON v.VendorId = a.VendorId " +
                "LEFT JOIN VendorAccountStatuses s ON s.VendorId = v.VendorId WHERE a.AccountNumber = @Account",
                r => (Name: r.Value<string>("VendorName"), ExternalId: r.Value<string>("VendorExternalId"),
                      Status: r.Value<string>("DisplayName") == null ? null : new AccountStatus { DisplayName = r.Value<string>("DisplayName"), IsDefault = r.Value<bool>("IsDefault") }),
                ("Account", accountNumber));
            if (rows.Count == 0)
                return null;
            var statuses = new AccountStatuses();
            // A vendor with three statuses gives three rows and three statuses; a vendor with none
            // gives one row and an empty AccountStatuses.
            statuses.AddRange(rows.Where(o => o.Status != null).Select(o => o.Status));
            return new Vendor { VendorName = rows[0].Name, VendorExternalId = rows[0].ExternalId, AccountStatuses = statuses };
        }
        public IVendorSettings GetVendorSettings(int vendorId)
        {
            // ReadSettings reads columns by name, so VendorSettings must have every column it
            // names.
            return SqlDataAccess.QueryFirst("SELECT s.* FROM VendorSettings s WHERE s.VendorId = @VendorId", ReadSettings, ("VendorId", vendorId));
        }
        public IVendorSettings GetVendorSettingsByAccountNumber(string accountNumber)
        {
            return SqlDataAccess.QueryFirst("SELECT s.* FROM Accounts a JOIN VendorSettings s ON s.VendorId = a.VendorId WHERE a.AccountNumber = @Account", ReadSettings, ("Account", accountNumber));
        }

        /// <summary>The vendor's service package of the code; null when it has none.</summary>
        public IVendorServicePackage GetVendorServicePackage(int vendorId, string packageCode)
        {
            // The package is picked by vendor and code together, so the same code under another
            // vendor is not found.
            return SqlDataAccess.QueryFirst(
                "SELECT ServicePackageId, MonitoringStation, Affiliated FROM ServicePackages WHERE VendorId = @VendorId AND PackageCode = @PackageCode",
                r => new VendorServicePackage
                {
                    Id = r.Value<int>("ServicePackageId"),
                    DefaultSettings = new ServicePackageDefaultSettings { MonitoringStation = r.Value<string>("MonitoringStation"), Affiliated = r.Value<string>("Affiliated") }
                },
                ("VendorId", vendorId), ("PackageCode", packageCode));
        }

        /// <summary>
        /// Splits the flat settings columns of one row into the nested AffiliatedSettings and
        /// NotificationMonitoringSettings objects.
        /// </summary>
        private static IVendorSettings ReadSettings(SqlDataReader r) => new VendorSettings
        {
            MonitoringStationPendingStatus = r.Value<string>("MonitoringStationPendingStatus"),
            ResetPasswordFullLink = r.Value<string>("ResetPasswordFullLink"),
            AffiliatedSettings = new AffiliatedSettings
            {
                AffiliatedDefaultAccountAddress = r.Value<string>("AffiliatedDefaultAccountAddress"),
                AffiliatedDefaultAccountCity = r.Value<string>("AffiliatedDefaultAccountCity"),
                AffiliatedDefaultAccountTemplate = r.Value<string>("AffiliatedDefaultAccountTemplate"),
                AffiliatedDefaultAccountState = r.Value<string>("AffiliatedDefaultAccountState"),
                AffiliatedDefaultAccountZip = r.Value<string>("AffiliatedDefaultAccountZip")
            },
            NotificationMonitoringSettings = new NotificationMonitoringSettings
            {
                NotificationMonitoringMailBodyTemplate = r.Value<string>("NotificationMonitoringMailBodyTemplate"),
                NotificationMonitoringMailSubject = r.Value<string>("NotificationMonitoringMailSubject"),
                NotificationMonitoringMailSender = r.Value<string>("NotificationMonitoringMailSender"),
                NotificationMonitoringSendMailTo = r.Value<string>("NotificationMonitoringSendMailTo")
            }
        };
    }
}
