/*
 * Integration tests for report services resolved from the container that Container.Build sets up,
 * reading rows written to a test database. They cover the pro day story (clusters, unused
 * clusters, presence and lost periods, then the Basic and full multi-day outputs), the family day
 * story, the activity level of the last hour, and daily step totals. The constructor seeds the
 * shared time zone, panel, panel user and device rows. Each test adds only the analysis rows it
 * needs.
 */
using System;
using System.Linq;
using Adl.Tests.Infrastructure;
using BL.Reports.AdlProDayStoryReport;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Reports;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;
using WeR.Infrastructure.Reports;
using Xunit;

namespace Adl.Tests.Reports
{
    /// <summary>
    /// BL.Reports: the day stories, the activity level and the step count of resident 70 (panel 7, in Berlin),
    /// read from the analysis and report tables through the container the start builds.
    /// </summary>
    [Collection("IocManager.Instance")]
    public class ReportJobsTests
    {
        static readonly DateTime Day = new DateTime(2026, 3, 2);

        public ReportJobsTests()
        {
            // xUnit makes a new instance for each test, so the build and the seed rows are run
            // before every one of them.
            Container.Build();
            // The panel's last activity file time is read back one hour later in the panel's zone
            // (see the LatestActivityFileArrival check). Its report interval of 60 is read back
            // unchanged.
            TestDatabase.Execute(
                "INSERT INTO TimeZones VALUES (1, 'Europe/Berlin', 'Berlin')",
                "INSERT INTO Panels (PanelId, TimeZoneId, NoActivityReportInterval, LastActivityFileReceivedUtc) VALUES (7, 1, 60, '2026-03-02 21:00')",
                "INSERT INTO PanelUsers VALUES (7, 70, 'Resident')",
                "INSERT INTO Devices (PanelId, DeviceId, ActivityType, HardwareType, Label) VALUES (7, 11, 1, 1, 'Bedroom'), (7, 12, 3, 1, 'Toilet'), " +
                "(7, 13, 4, 1, 'Bathroom'), (7, 14, 5, 1, 'Kitchen'), (7, 16, 400, 0, 'Staff tag')");
        }

        /// <summary>
        /// Formats a period as start-end in hours and minutes, which keeps the expected values
        /// below short.
        /// </summary>
        static string Hours(IEventDataBase o) => $"{o.StartTime:HH:mm}-{o.EndTime:HH:mm}";

        [Fact]
        public void Pro_day_story_reads_clusters_presence_and_lost_periods_into_the_basic_and_multi_day_reports()
        {
            // Cluster rows carry the activity type in iDevId and the device in iDevRoomId. Cluster
            // 3 is kitchen 08:00-08:02, two minutes against its five-minute minimum in the logic
            // rows. Cluster 7 is kitchen 15:00-15:20, inside the 14:00-16:30 away period. The
            // bedroom activity at 22:00 has no end. Of the lost periods, RowType 2 is read back
            // below as a connection loss and RowType 1 as data lost.
            TestDatabase.Execute(
                "INSERT INTO CpUsrTbl VALUES (7, 1, 0)",
                "INSERT INTO ActvtLogicTbl (iSetId, iDevId, iSpan, iMinDuration, iActvtVolHeuristicLow, iActvtVolHeuristicMid) VALUES " +
                "(1, 1, 10, 30, NULL, NULL), (1, 3, 5, 3, NULL, NULL), (1, 4, 5, 5, 5, 20), (1, 5, 5, 5, NULL, NULL), (1, 7, 0, 10, NULL, NULL)",
                "INSERT INTO InstallationTbl VALUES (7, 12, 20), (7, 13, 20)",
                "INSERT INTO ClusterTbl (ClusterId, iCpId, iDevId, iDevRoomId, StartTime, EndTime) VALUES " +
                "(1, 7, 3, 12, '2026-03-02 07:00', '2026-03-02 07:10'), (2, 7, 3, 12, '2026-03-02 07:12', '2026-03-02 07:20'), " +
                "(3, 7, 5, 14, '2026-03-02 08:00', '2026-03-02 08:02'), (4, 7, 4, 13, '2026-03-02 09:00', '2026-03-02 09:30'), " +
                "(5, 7, 4, 13, '2026-03-02 17:00', '2026-03-02 17:20'), (6, 7, 20, 13, '2026-03-02 09:00', '2026-03-02 09:30'), (7, 7, 5, 14, '2026-03-02 15:00', '2026-03-02 15:20'), " +
                "(8, 7, 3, 12, '2026-03-02 07:05', '2026-03-02 07:20')",
                "INSERT INTO ActionTbl (iCpId, iDevId, iDevRoomId, StartTime, EndTime, iClusterId) VALUES " +
                "(7, 4, 13, '2026-03-02 09:00', '2026-03-02 09:30', 4), (7, 4, 13, '2026-03-02 17:00', '2026-03-02 17:08', 5)",
                "INSERT INTO ActvtTbl (CpId, ActvtDevId, iDevRoomId, DateTime, EndTime) VALUES (7, 4, 13, '2026-03-02 09:00', '2026-03-02 09:30'), " +
                "(7, 4, 13, '2026-03-02 17:00', '2026-03-02 17:08'), (7, 1, 11, '2026-03-02 22:00', NULL)",
                "INSERT INTO ActvtUsrPrsnceTbl (CpId, PrsnceTimeDate, EndTimeDate, bIsAtHome) VALUES (7, '2026-03-01 23:00', '2026-03-02 00:30', 0), " +
                "(7, '2026-03-02 14:00', '2026-03-02 16:30', 0), (7, '2026-03-02 16:30', '2026-03-02 17:00', 1)",
                "INSERT INTO DataLostPeriodTbl (iCpId, StartTime, EndTime, RowType, iPrevDevId) VALUES (7, '2026-03-02 19:00', '2026-03-02 20:00', 2, 5), (7, '2026-03-02 23:00', '2026-03-02 23:30', 1, 1)",
                "INSERT INTO UnknownClusterTbl (iCpId, StartTime, EndTime, iPrevDevId) VALUES (7, '2026-03-02 10:00', '2026-03-02 11:00', 4)");
            var builder = IocManager.Instance.Resolve<IAdlProDayStoryReportBuilder>();

            // The panel id is looked up from the resident through the PanelUsers row, which gives
            // panel 7.
            var raw = builder.Build(70, builder.GetPanelIdByPatientId(70), Day, Day.AddDays(1).AddSeconds(-1), null);

            // merged toilet visits (07:00-07:10 with the overlapping 07:05-07:20, which takes in 07:12-07:20); a combined-room
            // bathroom is a shower by its activity volume; the last activity goes on to the day's end, cut by a lost period;
            // a cluster too short or out of home is set aside
            Assert.Equal(new[] { "Restroom 07:00-07:20", "Bathroom_Cabinet_Fridge_Door 09:00-09:30", "Bathroom 17:00-17:20", "Sleep 22:00-23:00", "Sleep 23:30-23:59" },
                raw.Clusters.OrderBy(o => o.StartTime).Select(o => o.LogicalActivity + " " + Hours(o)));
            // Sorted, because the order of unused clusters is not part of the check.
            Assert.Equal(new[] { "Kitchen 08:00-08:02", "Kitchen 15:00-15:20" }, raw.UnusedClusters.Select(o => o.DeviceLabel + " " + Hours(o)).OrderBy(o => o));
            // The arrival time comes from the panel row's stored 21:00, and the interval comes
            // from the same row.
            Assert.Equal((Day.AddHours(22), 60), (raw.LatestActivityFileArrival, raw.NoActivityReportInterval));
            // The away period that began the evening before is clipped to the day's start. The
            // at-home row is not listed.
            Assert.Equal(new[] { "00:00-00:30", "14:00-16:30" }, raw.OutOfHomeRecords.Select(Hours));

            var basic = (AdlProDayStoryReportOutput)raw.ToReport<IDailyReportDataCalculated>(DailyReportDisplayTypesEnum.Basic).ToReportUiResult();
            // Cell 14 is 07:00. The merged toilet visit ends at 07:20, so cell 15 (07:30) stays
            // empty.
            Assert.Equal(new[] { "07:00 - 07:20", null }, basic.actvtHash[ActvtTypes.BathroomEvent].Skip(14).Take(2));
            var missing = basic.missingInformation.Select(o => (o.Reason, $"{o.StartTime:HH:mm}-{o.EndTime:HH:mm}")).ToList();
            // The two lost periods open the list, with the 23:00 data-lost one ahead of the
            // earlier connection loss.
            Assert.Equal(new[] { (DailyReportMissingInformationTypes.DataLost, "23:00-23:30"), (DailyReportMissingInformationTypes.InternetConnectionLost, "19:00-20:00") }, missing.Take(2));
            // The unknown cluster from 10:00 to 11:00 shows up as a run with no information.
            Assert.Contains((DailyReportMissingInformationTypes.NoInformation, "10:00-11:00"), missing);

            // Built again with a one-type array as the last argument instead of null. This time
            // the output goes to the full multi-day report.
            var multiDay = (ADLProMultiDayReportOutput)builder.Build(70, 7, Day, Day.AddDays(1).AddSeconds(-1), new[] { ActvtTypes.BathroomEventBathroom })
                .ToReport<IFullMultiDayReportDataCalculated>(DailyReportDisplayTypesEnum.FullMultiDay).ToReportUiResult();
            // Sorted, because the order of activity types is not asserted.
            Assert.Equal(new[] { "Bathroom", "OutOfHome", "Shower" }, multiDay.ActivityTypes.Select(o => o.ActivityType).OrderBy(o => o));
        }

        [Fact]
        public void Family_day_story_gives_devices_periods_of_activity_detections_and_out_of_home()
        {
            // The toilet cluster on the following day lies outside the report. The bedroom cluster
            // starts the evening before the day. The staff tag row has signal id 2. The away
            // period from 20:00 has no end.
            TestDatabase.Execute(
                "INSERT INTO ClusterTbl (iCpId, iDevId, iDevRoomId, StartTime, EndTime) VALUES (7, 3, 12, '2026-03-02 07:00', '2026-03-02 07:20'), (7, 3, 12, '2026-03-03 07:00', '2026-03-03 07:20'), " +
                "(7, 1, 11, '2026-03-01 23:00', '2026-03-02 06:30')",
                "INSERT INTO ActvtTbl (CpId, ActvtDevId, ActvtSigId, iDevRoomId, DateTime) VALUES (7, 400, 2, 16, '2026-03-02 10:15'), (7, 3, 1, 12, '2026-03-02 07:00')",
                "INSERT INTO ActvtUsrPrsnceTbl (CpId, PrsnceTimeDate, EndTimeDate, bIsAtHome) VALUES (7, '2026-03-02 14:00', '2026-03-02 16:30', 0), (7, '2026-03-02 20:00', NULL, 0)");

            // Unlike the pro story, the family story ends at the next midnight, not a second
            // before it.
            var story = IocManager.Instance.Resolve<IAdlFamilyDayStoryReportBuilder>().Build(70, 7, Day, Day.AddDays(1));
            var report = (ADLFamilyMultiDayReportOutput)IocManager.Instance.Resolve<IAdlFamilyDailyReportRawDataCollectionReportBuilder>()
                .Build<IAdlFamilyFullMultiDayReportDataCalculated>(story).ToReportUiResult();

            // The panel's current time must fall within the minute before the test's own
            // conversion of UTC now to the panel's zone.
            Assert.InRange(story.CurrentPanelTime - TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, "Europe/Berlin"), TimeSpan.FromMinutes(-1), TimeSpan.Zero);
            var types = report.ActivityTypes.ToDictionary(o => o.ActivityType);
            // The dictionary keeps the report's order, so this also checks the order of the types.
            Assert.Equal(new[] { "Bedroom", "BathroomEvent", "BathroomEventBathroom", "CabinetEvent", "Staff", "OutOfHome" }, types.Keys);
            Assert.Equal(("Bedroom", Day.AddHours(6.5)), types["Bedroom"].Activities.Select(o => (o.DeviceLabel, o.EndTime)).Single()); // the night's sleep
            // Only the toilet cluster on the day itself is listed. The next day's one is left out.
            Assert.Equal(("Toilet", Day.AddHours(7)), types["BathroomEvent"].Activities.Select(o => (o.DeviceLabel, o.StartTime)).Single());
            // The detection type equals the signal id of the staff tag's activity row.
            Assert.Equal(("Staff tag", 2), types["Staff"].Detections.Select(o => (o.DeviceLabel, (int)o.Type)).Single());
            // the period still open ends with the report
            Assert.Equal(new[] { Day.AddHours(16.5), Day.AddDays(1) }, types["OutOfHome"].Activities.Select(o => o.EndTime));
        }

        [Fact]
        public void Activity_level_is_the_share_of_the_last_hour_covered_by_periods_of_activity()
        {
            // the panel is in New York (not the machine's time zone): its periods are in its time
            string Ago(int minutes) => $"'{TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, "America/New_York").AddMinutes(-minutes):yyyy-MM-dd HH:mm:ss}'";
            // The kitchen cluster from 180 to 120 minutes ago lies wholly before the last hour and
            // adds nothing. The kitchen cluster from 90 to 40 minutes ago counts only from 60
            // minutes ago.
            TestDatabase.Execute(
                "INSERT INTO TimeZones VALUES (2, 'America/New_York', 'New York')", "UPDATE Panels SET TimeZoneId = 2",
                $"INSERT INTO ClusterTbl (iCpId, iDevId, iDevRoomId, StartTime, EndTime) VALUES (7, 5, 14, {Ago(90)}, {Ago(40)}), " +
                $"(7, 3, 12, {Ago(30)}, {Ago(20)}), (7, 4, 13, {Ago(25)}, {Ago(15)}), (7, 5, 14, {Ago(180)}, {Ago(120)})");

            // 20 minutes of the kitchen within the hour, the toilet and the overlapping bathroom 15 more: 35 of 60
            Assert.Equal(35 / 60.0 * 100, IocManager.Instance.Resolve<IActivityLevelReport>().GetActivityLevelPercentage(70), 0);
        }

        [Fact]
        public void Step_count_adds_up_the_hourly_steps_of_each_day_of_the_period()
        {
            // Resident 70 has 400 + 650 = 1050 steps on the first day and 120 on the report day.
            // The row two days later is out of range, and resident 71's row belongs to someone
            // else.
            TestDatabase.Execute("INSERT INTO ResidentHourlySteps VALUES (70, '2026-03-01 09:00', 400), (70, '2026-03-01 10:00', 650), (70, '2026-03-02 08:00', 120), (70, '2026-03-04 08:00', 90), (71, '2026-03-02 09:00', 5)");
            var filter = IocManager.Instance.Resolve<IStepCountReportFilter>();
            (filter.PatientId, filter.FromDate, filter.TillDate) = (70, Day.AddDays(-1), Day.AddDays(1));

            var report = IocManager.Instance.Resolve<IStepCountHandler>().GetStepCountReport(filter);

            // No entry is expected for the period's last day, which has no rows.
            Assert.Equal(new[] { (Day.AddDays(-1), 1050), (Day, 120) }, report.StepsPerDays.Select(o => (o.Key, o.Value)));
        }
    }
}
