/*
 * Seeds a monitoring picture for vendor 1 and reads it through the monitoring data access and
 * through the monitoring handler. The seed adds two vendor 1 residents on panels with different
 * packages, panel types, preferences, devices and alerts. It also adds a caregiver on the first
 * panel and a resident of a second vendor. The data-access checks cover the per-resident columns,
 * the open-alert XML and each filter. The handler checks cover alert counts after preference
 * filtering, and ordering with paging.
 */
using System.Collections.Generic;
using System.Linq;
using Adl.Tests.Infrastructure;
using BL.Notifications.Filter;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Sort;
using WeR.Infrastructure.Enums.User;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Monitoring;
using Xunit;

namespace Adl.Tests.Users
{
    /// <summary>
    /// Shares IocManager.Instance and the database with the other collection members, so these
    /// tests run one at a time.
    /// </summary>
    [Collection("IocManager.Instance")]
    public class MonitoringTests
    {
        [Fact]
        public void The_dashboard_reads_the_vendors_residents_by_the_filters_with_their_open_alerts_and_wanted_alerts()
        {
            AccountTests.Vendor();
            // Account B1 belongs to vendor 2, so it must not appear. The caregiver on panel 1 is
            // not a resident and gets no row. Panel 1 has two devices and panel 2 none. Package
            // ids 1 and 3 resolve to the CENTRE and NONE packages seeded by Vendor, as the
            // expected rows show.
            TestDatabase.Execute(
                "INSERT INTO Accounts (AccountNumber, VendorId, ServicePackageId, EnableActiveService) VALUES ('A1', 1, 1, true), ('A2', 1, 3, false), ('B1', 2, 1, true)",
                "INSERT INTO Panels (PanelId, AccountNumber, PanelType, ServicePackage) VALUES (1, 'A1', 'GSM', 4), (2, 'A2', 'LTE', 2), (3, 'B1', 'GSM', 4)",
                "INSERT INTO Users (UserId, UserName, FirstName, Role, VendorId, GeneralId, ResidentCode) VALUES (1, 'r1', 'Ann', 'Resident', 1, 'G1', 'AN_A1'), " +
                "(2, 'r2', 'Ben', 'Resident', 1, 'G2', 'AN_A2'), (3, 'c1', 'Cat', 'CareGiver', 1, NULL, NULL), (4, 'r3', 'Dan', 'Resident', 2, 'G3', 'AN_B1')",
                "INSERT INTO PanelUsers (PanelId, UserId, AlertPreferences) VALUES (1, 1, '{\"sos\": true, \"possibleFall\": true}'), (2, 2, '{\"smoke\": true}'), (1, 3, NULL), (3, 4, NULL)",
                "INSERT INTO Devices (PanelId) VALUES (1), (1)",
                "INSERT INTO ActvtAlrtStsTbl (iCpId, sAlrt, dStatusDateTime, iAlertStstus, iAlrtHndlrId, sPrm2, iAlertTypeId, iAlertSubType) VALUES " +
                "(1, '#{c}Emergency|Pendant|LVL_HIGH|', '2026-01-02 10:00', 0, 5, 'URGENT', 1, 'Emergency'), (1, '#{c}FallAlarm|Pendant|LVL_HIGH|', '2026-01-01 09:00', 3, 4, '', 1, 'FallAlarm'), " +
                "(1, '#{c}SystemTrouble|#{c}CONTROL_PANEL|LVL_HIGH|', '2026-01-02 11:00', 0, 6, '', 4, 'SystemTrouble'), (2, '#{c}Smoke|Control Panel|LVL_HIGH|', '2026-01-02 12:00', 0, 7, '', 1, 'Smoke')");
            var monitoring = IocManager.Instance.Resolve<IMonitoringDataAccess>();

            // With every filter argument null, one row comes back for each vendor 1 resident.
            var rows = monitoring.GetMonitoring(1, 1, null, null, null).ToList();

            // a panel that reported a smoke detector has one installed
            Assert.Equal(new[] { "G1 Ann AN_A1 CENTRE GSM 2 True True False False", "G2 Ben AN_A2 NONE LTE 0 False False False True" },
                rows.Select(o => $"{o.GeneralId} {o.FirstName} {o.ResidentCode} {o.ServicePackageCode} {o.DeviceType} {o.PanelDevicesCount} {o.bGetPanic} {o.bGetFall} {o.bGetDoor} {o.isSmokeDetectorInstalled}"));
            // A row's open alerts come back as XML row elements carrying the alert's columns, with
            // the status time in ISO form.
            Assert.StartsWith("<row><sAlrt>#{c}Emergency|Pendant|LVL_HIGH|</sAlrt><iAlertStstus>0</iAlertStstus><iAlrtHndlrId>5</iAlrtHndlrId><sPrm2>URGENT</sPrm2>" +
                $"<iAlertTypeId>1</iAlertTypeId><iAlertStatusId>1</iAlertStatusId><dStatusDateTime>2026-01-02T10:00:00</dStatusDateTime></row>", rows[0].OpenAlertsData);
            // A true third argument keeps only panel 1, whose account has EnableActiveService set.
            Assert.Equal(new[] { 1 }, monitoring.GetMonitoring(1, 1, true, null, null).Select(o => o.PanelId));
            // Package codes come as one comma-separated string: NONE matches panel 2, and MAIL
            // matches no panel.
            Assert.Equal(new[] { 2 }, monitoring.GetMonitoring(1, 1, null, "NONE,MAIL", null).Select(o => o.PanelId));
            // The device-type filter takes a list; LTE matches only panel 2.
            Assert.Equal(new[] { 2 }, monitoring.GetMonitoring(1, 1, null, null, new List<PanelDeviceTypes> { PanelDeviceTypes.LTE }).Select(o => o.PanelId));

            // the handler keeps the alerts of the sub-types the resident's preferences map to: Ann's emergency (not the system
            // trouble: she takes no technical alerts), Ben's smoke
            var dashboard = IocManager.Instance.Resolve<IMonitoringHanlder>().GetMonitoring(1, 1, null, null, null, null,
                new ItemsFilter { Skip = 0, Take = 10 }, GetMonitoringOrderByTypes.OverallStatus, SortDirectionTypes.Ascending);
            // The results are ordered by name here, because the overall-status order they come in
            // is not what this check is about.
            Assert.Equal(new[] { ("Ann", 1), ("Ben", 1) }, dashboard.Select(o => (o.FirstName, o.AlertNumber)).OrderBy(o => o.FirstName));

            // rows come in the asked order: by first name ascending, and the first of them when one is taken
            var byName = IocManager.Instance.Resolve<IMonitoringHanlder>().GetMonitoring(1, 1, null, null, null, null,
                new ItemsFilter { Skip = 0, Take = 1 }, GetMonitoringOrderByTypes.FirstName, SortDirectionTypes.Ascending);
            // Take 1 is applied after sorting, so the page holds the first name in ascending
            // order.
            Assert.Equal(new[] { "Ann" }, byName.Select(o => o.FirstName));
        }
    }
}
