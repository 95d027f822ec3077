/*
 * Builds a vendor's monitoring list in one SQL query. It returns one row per non-archived Resident
 * user linked to a panel, joined to its account and, when present, its service package. Rows are
 * filtered by optional active-service, package-code and panel-type arguments and ordered by
 * PanelId. Per-panel subqueries count devices, gather open alerts as concatenated XML text and
 * test for reported sensor kinds. The mapper combines each row with the resident's JSON alert
 * preferences into a MonitoringResidentDTO.
 */
using System;
using LORRITOR.Zeus.Core.Model.Enums;
using Newtonsoft.Json;
using WeR.Infrastructure.Entites.User;
using System.Collections.Generic;
using WeR.Infrastructure.Entites.Monitoring;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.Monitoring;

namespace WeR.DataAccess.QueueMonitoring
{
    public class MonitoringDataAccess : IMonitoringDataAccess
    {
        /// <summary>
        /// The residents of the vendor's accounts, those of the accounts with active service or not (null: all), of the
        /// packages (codes, comma-separated; null: all) and panel types asked, each with its panel's open alerts (state
        /// below 3) as rows of XML and the alerts the resident wants (the resident's alert preferences); a smoke detector, gas alarm
        /// or water-leak sensor is installed when the panel has reported one (an alert of its kind in ActvtAlrtStsTbl).
        /// </summary>
        public IEnumerable<MonitoringResidentDTO> GetMonitoring(int userId, int vendorId, bool? enableActiveService, string servicePackagesFilter, List<PanelDeviceTypes> panelTypeFilter)
        {
            // A null argument becomes a NULL parameter, so its IS NULL test passes every row.
            // Packages "A,,B" splits into {"A","B"}; an empty string gives an empty array, which
            // is not NULL and matches nothing. With a package filter, accounts with no package
            // drop out because their PackageCode is NULL. A panel with two residents yields two
            // rows. OpenAlerts joins the row elements with no separator, ordered by
            // iAlertStatusId, and is NULL when the panel has no open alert.
            return SqlDataAccess.Query(
                "SELECT u.UserId, p.PanelId, u.GeneralId, u.FirstName, u.ResidentCode, p.ServicePackage, sp.PackageCode, a.EnableActiveService, p.PanelType, " +
                "(SELECT COUNT(*) FROM Devices d WHERE d.PanelId = p.PanelId) AS DevicesCount, " +
                "(SELECT string_agg(xmlelement(name row, xmlforest(s.sAlrt AS \"sAlrt\", s.iAlertStstus AS \"iAlertStstus\", s.iAlrtHndlrId AS \"iAlrtHndlrId\", " +
                "s.sPrm2 AS \"sPrm2\", s.iAlertTypeId AS \"iAlertTypeId\", s.iAlertStatusId AS \"iAlertStatusId\", s.dStatusDateTime AS \"dStatusDateTime\"))::text, '' ORDER BY s.iAlertStatusId) " +
                "FROM ActvtAlrtStsTbl s WHERE s.iCpId = p.PanelId AND s.iAlertStstus < 3) AS OpenAlerts, pu.AlertPreferences, " +
                "EXISTS (SELECT 1 FROM ActvtAlrtStsTbl s WHERE s.iCpId = p.PanelId AND s.iAlertSubType IN ('Smoke', 'SmokeOkay')) AS SmokeDetectorInstalled, " +
                "EXISTS (SELECT 1 FROM ActvtAlrtStsTbl s WHERE s.iCpId = p.PanelId AND s.iAlertSubType IN ('Gas', 'GasOkay', 'GasNotOkay')) AS GasAlarmInstalled, " +
                "EXISTS (SELECT 1 FROM ActvtAlrtStsTbl s WHERE s.iCpId = p.PanelId AND s.iAlertSubType IN ('WaterLevelAlarm', 'WaterLevelOkayAlarm')) AS WaterLeakageInstalled " +
                "FROM Panels p JOIN Accounts a ON a.AccountNumber = p.AccountNumber JOIN PanelUsers pu ON pu.PanelId = p.PanelId " +
                "JOIN Users u ON u.UserId = pu.UserId AND u.Role = 'Resident' AND NOT u.Archived LEFT JOIN ServicePackages sp ON sp.ServicePackageId = a.ServicePackageId " +
                "WHERE a.VendorId = @VendorId AND (@Active::boolean IS NULL OR a.EnableActiveService = @Active::boolean) " +
                "AND (@Packages::text ARRAY IS NULL OR sp.PackageCode = ANY(@Packages::text ARRAY)) AND (@PanelTypes::text ARRAY IS NULL OR p.PanelType = ANY(@PanelTypes::text ARRAY)) ORDER BY p.PanelId",
                r =>
                {
                    // Missing preferences are read as "{}", so every flag below is false. Each
                    // flag is set only when its preference is exactly true; null and false both
                    // give false.
                    var wanted = JsonConvert.DeserializeObject<AlertPreferencesSettings>(r.Value<string>("AlertPreferences") ?? "{}");
                    // Read once because it fills the package field and both support flags; any
                    // package other than Analytics or Express leaves both flags false.
                    var package = r.Value<PanelServicePackages>("ServicePackage");
                    // The three Installed flags come from alert history, not from Devices, so a
                    // sensor that never raised an alert of its kind reads as not installed.
                    return new MonitoringResidentDTO
                    {
                        UserId = r.Value<int>("UserId"),
                        PanelId = r.Value<int>("PanelId"),
                        GeneralId = r.Value<string>("GeneralId"),
                        FirstName = r.Value<string>("FirstName"),
                        ResidentCode = r.Value<string>("ResidentCode"),
                        PanelServicePackage = package,
                        ServicePackageCode = r.Value<string>("PackageCode"),
                        EnableActiveService = r.Value<bool>("EnableActiveService"),
                        DeviceType = r.Value<PanelDeviceTypes>("PanelType"),
                        PanelDevicesCount = r.Value<int>("DevicesCount"),
                        OpenAlertsData = r.Value<string>("OpenAlerts"),
                        AnalyticSupported = package == PanelServicePackages.Analytics,
                        ExpressSupported = package == PanelServicePackages.Express,
                        isSmokeDetectorInstalled = r.Value<bool>("SmokeDetectorInstalled"),
                        isGasAlarmInstalled = r.Value<bool>("GasAlarmInstalled"),
                        isWaterLeakageInstalled = r.Value<bool>("WaterLeakageInstalled"),
                        bGetPanic = wanted.sos == true,
                        bGetDoor = wanted.doorOpen == true,
                        bGetNtAtHm = wanted.notAtHome == true,
                        bGetTech = wanted.technical == true,
                        GetExtremeTemperature = wanted.extremeTemperature == true,
                        GetLowActivityAlert = wanted.lowActivity == true,
                        bGetFall = wanted.possibleFall == true,
                        GetPresenceAlert = wanted.presence == true,
                        GetUnexpectedEntryExit = wanted.unexpectedEntryExit == true,
                        bGetSmoke = wanted.smoke == true,
                        GetGasAlert = wanted.gas == true,
                        bGetWtLkge = wanted.waterLeakage == true,
                        bGetActvt = wanted.abnormalActivity == true,
                        GetExcessiveActivityAlert = wanted.excessiveActivity == true
                    };
                },
                ("VendorId", vendorId), ("Active", enableActiveService), ("Packages", servicePackagesFilter?.Split(',', StringSplitOptions.RemoveEmptyEntries)),
                ("PanelTypes", panelTypeFilter?.Select(o => o.ToString()).ToArray()));
        }
    }
}
