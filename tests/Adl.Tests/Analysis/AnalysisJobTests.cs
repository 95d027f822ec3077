/*
 * Sends analysis jobs to the consumer registered under AnalysisConsumer.RegistrationName and
 * checks the tables each job writes. Each test builds the container, seeds rows with
 * TestDatabase.Execute and calls Run one or more times with a ProcessId and panel and activity
 * ranges. It then reads results through Rows as space-joined text and compares them with expected
 * strings. Run asserts that the consumer answers Ok and that the job was recorded in
 * ActivityProcessJobs. Tests that change CultureInfo.CurrentCulture restore it in finally.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BL.ServiceBroker.ServerMessage.Payload;
using Business.Analysis;
using ServiceBroker.Infrastructure.Enums;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using Adl.Tests.Infrastructure;
using WeR.DataAccess;
using WeR.Infrastructure.Infrastructure.Ioc;
using Xunit;

namespace Adl.Tests.Analysis
{
    /// <summary>
    /// The analysis jobs: a message to the consumer "UpdateAnalysisService" (AnalysisConsumer, from the container the start
    /// builds) with a ProcessId and its panel and activity ranges, on the rows each job reads; each writes its tables and
    /// the finished job is recorded.
    /// </summary>
    [Collection("IocManager.Instance")]
    public class AnalysisJobTests
    {
        /// <summary>
        /// The consumer is resolved on each call, so it comes from the container the test has just
        /// built. TaskId is 100 + processId, so process 29 looks for "29 129". Using Contains
        /// rather than Equal lets a second run of the same process pass while its first row is
        /// still there.
        /// </summary>
        private static void Run(int processId, int startPanelId, int endPanelId, int startActivityId = 0, int endActivityId = 0)
        {
            var consumer = IocManager.Instance.Resolve<IServiceBrokerMessageConsumer>(AnalysisConsumer.RegistrationName);
            var job = new AnalyzerPanelGroupsServerMessagePayload
            {
                ProcessId = processId, StartPanelId = startPanelId, EndPanelId = endPanelId,
                StartActivityId = startActivityId, EndActivityId = endActivityId, TaskId = 100 + processId
            };

            Assert.Equal(MessageConsumerResponseTypes.Ok, consumer.HandleMessage(job).ResponseType);
            Assert.Contains($"{processId} {100 + processId}", Rows("SELECT ProcessId, TaskId FROM ActivityProcessJobs"));
        }

        /// <summary>Each row of the query, its columns joined by spaces.</summary>
        private static List<string> Rows(string sql) =>
            SqlDataAccess.Query(sql, r => string.Join(" ", Enumerable.Range(0, r.FieldCount).Select(i => Convert.ToString(r.GetValue(i), CultureInfo.InvariantCulture))));

        /// <summary>
        /// Each hourly column gives one character, hour 0 first. In "000000001110000000000001",
        /// hours 8, 9, 10 and 23 are set.
        /// </summary>
        private const string Hours = "concat(iIntrvl0,iIntrvl1,iIntrvl2,iIntrvl3,iIntrvl4,iIntrvl5,iIntrvl6,iIntrvl7,iIntrvl8,iIntrvl9,iIntrvl10,iIntrvl11,"
                                     + "iIntrvl12,iIntrvl13,iIntrvl14,iIntrvl15,iIntrvl16,iIntrvl17,iIntrvl18,iIntrvl19,iIntrvl20,iIntrvl21,iIntrvl22,iIntrvl23)";

        [Fact]
        public void ProcessId_2_groups_a_panels_activities_into_actions_by_room_and_the_actions_into_clusters_by_device()
        {
            // The class has no constructor, so each test builds the container before seeding and
            // running.
            Container.Build();
            // Panel 5 has rooms 11 and 16, and panel 6 has room 16. Run covers panels 5 to 5 and
            // activities 0 to 6, so panel 6's one activity is expected to stay without an action
            // ("6 1" below).
            TestDatabase.Execute("INSERT INTO Panels (PanelId) VALUES (5), (6)",
                "INSERT INTO InstallationTbl VALUES (5, 11, 0), (5, 16, 0), (6, 16, 0)",
                "INSERT INTO ActvtTbl (CpId, ActvtDevId, DateTime, Duration, iDevRoomId) VALUES (5, 1, '2026-03-01 07:00', 1, 11), "
                + "(5, 1, '2026-03-01 07:02', 1, 11), (5, 6, '2026-03-01 08:00', 2, 16), (5, 1, '2026-03-01 09:00', 1, 11), "
                + "(5, 6, '2026-03-01 12:00', 1, 16), (6, 6, '2026-03-01 08:00', 1, 16)");

            // The activity range 0 to 6 covers the six seeded activities.
            Run(2, 5, 5, 0, 6);

            // Consecutive activities in one room form one action: 07:00 and 07:02 in room 11 give
            // device 1's action with 2 activities. Each action ends where the next begins, e.g.
            // 08:00. The last one ends at its start plus its 1-minute duration, 12:01.
            Assert.Equal(new[] { "5 1 07:00 08:00 2", "5 6 08:00 09:00 1", "5 1 09:00 12:00 1", "5 6 12:00 12:01 1" },
                Rows("SELECT iCpId, iDevId, to_char(StartTime, 'HH24:MI'), to_char(EndTime, 'HH24:MI'), iNumOfActvt FROM ActionTbl ORDER BY StartTime"));
            Assert.Equal(new[] { "1 07:00 08:00", "1 09:00 12:00", "6 08:00 09:00", "6 12:00 12:01" },
                Rows("SELECT iDevId, to_char(StartTime, 'HH24:MI'), to_char(EndTime, 'HH24:MI') FROM ClusterTbl ORDER BY iDevId, StartTime"));
            // Expects every action to point to a cluster of its own device. An action with no
            // cluster would also show up here, because the LEFT JOIN gives a null iDevId, which IS
            // DISTINCT FROM any device.
            Assert.Empty(Rows("SELECT 1 FROM ActionTbl a LEFT JOIN ClusterTbl c ON c.ClusterId = a.iClusterId WHERE c.iDevId IS DISTINCT FROM a.iDevId"));
            Assert.Equal(new[] { "5 0", "6 1" }, Rows("SELECT CpId, count(*) FILTER (WHERE ActionId IS NULL) FROM ActvtTbl GROUP BY CpId ORDER BY CpId"));
        }

        [Fact]
        public void ProcessId_2_counts_each_action_of_a_cluster_once_with_its_duration()
        {
            // Each of the three hours has four activities at minutes 0 to 3. They alternate
            // between device 6 (room 11) and device 4 (room 12), and each lasts 1 + m minutes, so
            // device 6 lasts 1 minute at minute 0 and 3 minutes at minute 2. Panel 5's twelve rows
            // come before panel 4's two.
            Container.Build();
            // the kitchen (room 11) three times: two actions each, the toilet (room 12) between them
            TestDatabase.Execute("INSERT INTO Panels (PanelId) VALUES (5)", "INSERT INTO InstallationTbl VALUES (5, 11, 0), (5, 12, 0)",
                "INSERT INTO ActvtTbl (CpId, ActvtDevId, DateTime, Duration, iDevRoomId) SELECT 5, d, time '07:00' + h * interval '1 hour' + m * interval '1 minute' + date '2026-03-01', "
                + "1 + m, CASE d WHEN 6 THEN 11 ELSE 12 END FROM generate_series(0, 2) h, (VALUES (6, 0), (4, 1), (6, 2), (4, 3)) a(d, m) ORDER BY 3",
                // panel 4, analysed first (no action stored yet), has its activities in one room: a single action, the last of its run
                "INSERT INTO Panels (PanelId) VALUES (4)", "INSERT INTO InstallationTbl VALUES (4, 12, 0)",
                "INSERT INTO ActvtTbl (CpId, ActvtDevId, DateTime, Duration, iDevRoomId) VALUES (4, 4, '2026-03-01 07:00', 1, 12), (4, 4, '2026-03-01 07:05', 2, 12)");

            // Panels 4 to 5 and activities 0 to 14 cover all 12 + 2 seeded activities, assuming
            // ids follow insertion order.
            Run(2, 4, 5, 0, 14);

            // One device-6 cluster per hour, each with its two actions counted once and an
            // accumulated duration of 1 + 3 = 4.
            Assert.Equal(new[] { "2 4", "2 4", "2 4" }, Rows("SELECT ActvtCount, ActvtAcmltDur FROM ClusterTbl WHERE iDevId = 6 ORDER BY StartTime"));
            Assert.Equal(new[] { "4 07:00 07:03 2" }, Rows("SELECT iDevId, to_char(StartTime, 'HH24:MI'), to_char(EndTime, 'HH24:MI'), iNumOfActvt FROM ActionTbl WHERE iCpId = 4"));
        }

        [Fact]
        public void ProcessId_37_zeroes_the_days_of_a_system_fault_override_and_marks_it_done()
        {
            Container.Build();
            // Hour 8 is set on two days, and the override covers only the second one, with
            // bImmediate false.
            TestDatabase.Execute("INSERT INTO Panels (PanelId) VALUES (37)",
                "INSERT INTO DailyPatternTbl (iCpId, iDevTypeId, AnalysisTypeId, dDailyPatternDt, iIntrvl8) VALUES (37, 6, 1, '2026-03-01', 1), (37, 6, 1, '2026-03-02', 1)",
                "INSERT INTO SysFaultOverrideTbl (dOverrideStartDate, dOverrideEndDate, iTargetId, bImmediate) VALUES ('2026-03-02', '2026-03-02', 37, false)");

            Run(37, 37, 37);

            // Only the override's day is zeroed; the day before keeps its 1. The override's iState
            // is expected to become 1.
            Assert.Equal(new[] { "03-01 1", "03-02 0" }, Rows("SELECT to_char(dDailyPatternDt, 'MM-DD'), iIntrvl8 FROM DailyPatternTbl ORDER BY 1"));
            Assert.Equal(new[] { "1" }, Rows("SELECT iState FROM SysFaultOverrideTbl"));
        }

        [Fact]
        public void ProcessId_29_marks_the_hours_of_the_actions_and_keeps_those_of_earlier_runs()
        {
            Container.Build();
            TestDatabase.Execute("INSERT INTO Panels (PanelId) VALUES (29)",
                "INSERT INTO ActvtTbl (ActvtId, CpId, ActvtDevId, DateTime) VALUES (1, 29, 3, '2026-03-01 08:10'), (2, 29, 3, '2026-03-01 10:00')",
                // ProcessId 2 updates the activities it grouped: the first one is no longer the table's first row
                "UPDATE ActvtTbl SET ActionId = 1 WHERE ActvtId = 1", "ANALYZE ActvtTbl",
                "INSERT INTO ActionTbl (iCpId, iDevId, StartTime, EndTime) VALUES (29, 3, '2026-03-01 08:10', '2026-03-01 10:20'), (29, 3, '2026-03-01 23:10', '2026-03-02 01:05')");
            // Only device type 3 with analysis type 1, the rows this job is expected to write for
            // panel 29.
            var days = $"SELECT to_char(dDailyPatternDt, 'MM-DD'), {Hours} FROM DailyPatternTbl WHERE iCpId = 29 AND iDevTypeId = 3 AND AnalysisTypeId = 1 ORDER BY 1";

            // Activities 0 to 2 cover both seeded ones. The 08:10–10:20 action sets hours 8, 9 and
            // 10. The 23:10–01:05 action crosses midnight, setting hour 23 on the first day and
            // hours 0 and 1 on the next.
            Run(29, 29, 29, 0, 2);

            Assert.Equal(new[] { "03-01 000000001110000000000001", "03-02 110000000000000000000000" }, Rows(days));

            // a later job adds the hours of a new action to the day's row
            TestDatabase.Execute("INSERT INTO ActvtTbl (ActvtId, CpId, ActvtDevId, DateTime) VALUES (3, 29, 3, '2026-03-02 15:00')",
                "INSERT INTO ActionTbl (iCpId, iDevId, StartTime, EndTime) VALUES (29, 3, '2026-03-02 15:00', '2026-03-02 15:30')");
            // The range 2 to 3 takes in the new activity 3 and its 15:00 action. Hour 15 is
            // expected to be added to the second day while hours 0 and 1 stay set.
            Run(29, 29, 29, 2, 3);

            Assert.Equal(new[] { "03-01 000000001110000000000001", "03-02 110000000000000100000000" }, Rows(days));
        }

        [Fact]
        public void ProcessId_1_marks_the_hours_at_home_between_front_door_openings_with_activity_between_them()
        {
            Container.Build();
            // Device 2 opens at 07:00, 09:00 and 18:00. Device 6 is active at 12:00, 13:00 and
            // 14:00, all between the second and third openings.
            TestDatabase.Execute("INSERT INTO Panels (PanelId) VALUES (8)",
                "INSERT INTO ActvtTbl (CpId, ActvtDevId, DateTime, Duration) VALUES (8, 2, '2026-03-01 07:00', 1), (8, 2, '2026-03-01 09:00', 1), "
                + "(8, 6, '2026-03-01 12:00', 1), (8, 6, '2026-03-01 13:00', 1), (8, 6, '2026-03-01 14:00', 1), (8, 2, '2026-03-01 18:00', 1)");

            // The expected row is device type 2, analysis type 2, with hours 9 through 18 set, ten
            // in all. The hour of the 18:00 opening is included.
            Run(1, 8, 8, 0, 6);

            // out from 7 to 9 (nothing happened), at home from 9 to 18, out since 18
            Assert.Equal(new[] { "2 2 03-01 000000000111111111100000" },
                Rows($"SELECT iDevTypeId, AnalysisTypeId, to_char(dDailyPatternDt, 'MM-DD'), {Hours} FROM DailyPatternTbl WHERE iCpId = 8"));
        }

        [Fact]
        public void ProcessId_27_writes_each_days_value_of_the_panels_rules_and_its_distance_from_the_rules_range()
        {
            Container.Build();
            // Actions inside the 06:00–12:00 window are counted. On the activity's day that gives
            // 3 + 2 = 5, replacing the stored 99. On the next day only the 09:00 action's 12
            // counts, since 13:00 lies outside. The earlier day's value 1 lies before the
            // reanalysed days and stays.
            TestDatabase.Execute("INSERT INTO Panels (PanelId) VALUES (7)",
                "INSERT INTO RtConfigTbl (iCpId, iDevId, iRtConfigType, iRtGroupId, iCnfigVal1, iCnfigVal2, iCnfigVal3, iCnfigVal4, iCnfigVal5) "
                + "VALUES (7, 6, 1, 10, 'kitchen in the morning', '06:00:00', '12:00:00', '4', '10')",
                // the days analysed again start the day before that of the activity whose id is the panel's
                "INSERT INTO ActvtTbl (ActvtId, CpId, ActvtDevId, DateTime) VALUES (7, 7, 6, '2026-03-13 09:00')",
                "INSERT INTO DlyFncTbl (DlyFuncDt, iRtConfigId, DlyFncVal) VALUES ('2026-03-13', 1, 99), ('2026-03-10', 1, 1)",
                "INSERT INTO ActionTbl (iCpId, iDevId, StartTime, iNumOfActvt) VALUES (7, 6, '2026-03-10 09:00', 1), (7, 6, '2026-03-13 08:00', 3), "
                + "(7, 6, '2026-03-13 10:00', 2), (7, 6, '2026-03-14 09:00', 12), (7, 6, '2026-03-14 13:00', 5)",
                "INSERT INTO ActvtAlrtStsTbl (iCpId, sAlrt, dStatusDateTime) VALUES (7, 'low activity alert', '2026-03-14 18:00')");
            // The culture is saved here and restored in finally.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR"); // the day-first dates of CONVERT(varchar, x, 103) are read in it; its decimal comma stays out of the SQL
            try
            {
                Run(27, 7, 7);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            // 12 is 2 above the config's 10, and 2 / (10 − 4) ≈ 0.33; 5 lies within 4 to 10, which
            // gives 0. The untouched day's null columns come out of Rows as empty strings, hence
            // the trailing spaces. Only the last day is linked to the alert row dated on it.
            Assert.Equal(new[] { "03-10 1   ", "03-13 5 0 0.00 0", "03-14 12 2 0.33 1" },
                Rows("SELECT to_char(DlyFuncDt, 'MM-DD'), DlyFncVal, DlyDifVal, round(DlyFncDifLvl::numeric, 2), iAlertStatusId FROM DlyFncTbl ORDER BY DlyFuncDt"));
        }
    
        [Fact]
        public void ProcessIds_30_32_33_find_a_devices_active_periods_their_scenarios_and_the_low_activity_and_possible_fall_thresholds()
        {
            // Days are counted back from current_date, so the seeds always fall in the last 35
            // days. k < 3 + d % 3 gives 3, 4 or 5 activities a day, and 20 + d % 5 gives actions
            // lasting 20 to 24 minutes.
            Container.Build();
            // 35 days before today: at home all day, the kitchen active from 8:10, with 3 to 5 activities and an action of 20 to 24 minutes
            TestDatabase.Execute("INSERT INTO Panels (PanelId) VALUES (9)", "INSERT INTO CpUsrTbl VALUES (9, 1, 5)",
                "INSERT INTO DailyPatternTbl (iCpId, iDevTypeId, AnalysisTypeId, dDailyPatternDt, iIntrvl8) SELECT 9, 6, 1, current_date - d, 1 FROM generate_series(1, 35) d",
                $"INSERT INTO DailyPatternTbl (iCpId, iDevTypeId, AnalysisTypeId, dDailyPatternDt) SELECT 9, 2, 2, current_date - d FROM generate_series(1, 35) d",
                $"UPDATE DailyPatternTbl SET {string.Join(", ", Enumerable.Range(0, 24).Select(i => $"iIntrvl{i} = 1"))} WHERE AnalysisTypeId = 2",
                "INSERT INTO ActvtTbl (CpId, ActvtDevId, ActvtSigId, DateTime, Duration) SELECT 9, 6, 1, current_date - d + time '08:10' + k * interval '1 minute', 1 "
                + "FROM generate_series(1, 35) d, generate_series(0, 4) k WHERE k < 3 + d % 3 ORDER BY 4",
                "INSERT INTO ActionTbl (iCpId, iDevId, StartTime, EndTime, Duration, iNumOfActvt) SELECT 9, 6, current_date - d + time '08:10', "
                + "current_date - d + time '08:40', 20 + d % 5, 3 FROM generate_series(1, 35) d");

            // Activity ids 0 to 1000 cover every seeded activity, at most 35 × 5 = 175. Jobs 32
            // and 33 then run on the panel alone, in this order.
            Run(30, 9, 9, 0, 1000);
            Run(32, 9, 9);
            Run(33, 9, 9);

            // hour 8 only: its own period, in the scenario "Day" narrowed to it
            Assert.Equal(new[] { "8 35 35 100" }, Rows("SELECT iIntrvId, iCountAtHome, iCount, iActvtGrade FROM HistogramTbl WHERE iActvtGrade > 0"));
            Assert.Equal(new[] { "8 8 35 Day 08:00 09:00" }, Rows("SELECT p.iIntrvlStart, p.iIntrvlEnd, d.iTotalDys, s.Text, s.StartTime, s.EndTime "
                + "FROM DvPriodTbl d JOIN PeriodTbl p ON p.iPeriodId = d.iPeriodId JOIN ActvtScenarioTbl s ON s.iActvtScenarioId = d.iActvtScenarioId"));
            // low activity (1): fewer than the 3 activities of the quietest day; possible fall (2): longer than the longest action and its margins
            Assert.Equal(new[] { "6 Day 1 2 3", "6 Day 2 111 ", "6 scenario5 2 300 " }, Rows("SELECT iDevId, s.Text, iAlertType, iParm1, iParm2 "
                + "FROM ActvtSceDataTbl d JOIN ActvtScenarioTbl s ON s.iActvtScenarioId = d.iActvtScenarioId ORDER BY iAlertType, 2"));
        }

        [Fact]
        public void ProcessIds_34_38_push_a_panels_thresholds_as_its_configuration_set_and_push_it_again_when_an_override_raises_them()
        {
            Container.Build();
            // Scenario 1, "Day", runs from 08:00 to 09:00 for device type 6 over 35 days. It has
            // two threshold rows in state 0: low activity (iAlertType 1) with 2 and possible fall
            // (2) with 111.
            TestDatabase.Execute("INSERT INTO Panels (PanelId) VALUES (10)",
                "INSERT INTO ActvtScenarioTbl VALUES (1, 4, 1, 'Day', '08:00', '09:00')",
                "INSERT INTO DvPriodTbl (iCpId, iDevTypeId, iActvtScenarioId, iTotalDys) VALUES (10, 6, 1, 35)",
                "INSERT INTO ActvtSceDataTbl (iCpId, iDevId, bBypass, iActvtScenarioId, iAlertType, iParm1, iState) VALUES (10, 6, 0, 1, 1, 2, 0), (10, 6, 0, 1, 2, 111, 0)");

            // Job 34 is expected to give panel 10 config set 4 with type PanelCreation, queue one
            // push task in state 1 with no retries, and move both threshold rows to state 2.
            Run(34, 10, 10);

            Assert.Equal(new[] { "10 4 PanelCreation" }, Rows("SELECT PanelId, ConfigSetId, RuleDefinitionType FROM Panels"));
            Assert.Equal(new[] { "4 10 1 0" }, Rows("SELECT ConfigSetID, iCpId, State, Retry FROM PushConfigUpdatePanelTaskTable"));
            Assert.Equal(new[] { "1 2 2", "2 111 2" }, Rows("SELECT iAlertType, iParm1, iState FROM ActvtSceDataTbl ORDER BY 1"));

            // the task was done; an override for every panel raises the possible-fall threshold of the morning
            TestDatabase.Execute("UPDATE PushConfigUpdatePanelTaskTable SET State = 3, Retry = 2",
                "INSERT INTO ActvtScenarioTableOverRide VALUES (1, '07:00', '10:00')",
                "INSERT INTO ActvtSceDataTableOverRide (iCpId, iDevId, iActvtScenarioId, iAlertType, iParm1, iState) VALUES (0, 6, 1, 2, 150, 0)",
                "INSERT INTO ActvtProcTbl (ActvtProcName, iIntrvlUpdate) VALUES ('CnfigDataOverride', 6)",
                "INSERT INTO ActvtTbl (CpId, ActvtDevId, DateTime) VALUES (10, 6, '2026-03-01 08:00')");

            // Job 38 is expected to take the override's 150 for the possible-fall row only and
            // reset the push task to state 1 with retry 0. It should also mark the override done
            // and log 1, the id of the only seeded activity, as ActvtProcMaxId.
            Run(38, 10, 10);

            Assert.Equal(new[] { "1 2", "2 150" }, Rows("SELECT iAlertType, iParm1 FROM ActvtSceDataTbl ORDER BY 1"));
            Assert.Equal(new[] { "4 10 1 0" }, Rows("SELECT ConfigSetID, iCpId, State, Retry FROM PushConfigUpdatePanelTaskTable"));
            Assert.Equal(new[] { "1" }, Rows("SELECT iState FROM ActvtSceDataTableOverRide"));
            Assert.Equal(new[] { "1" }, Rows("SELECT ActvtProcMaxId FROM ActvtProcLogTbl"));
        }

        [Fact]
        public void ProcessId_35_sets_the_thresholds_of_panel_1s_report_rules_from_its_days()
        {
            Container.Build();
            // Rule 11 counts actions from 06:00 to 12:00. There is one at 08:00 on each of the 35
            // days and one at 10:00 on days 2, 4, …, 34, which adds 17. That makes 52 in all, 1 or
            // 2 a day, so the minimum is 1 and the maximum 2.
            TestDatabase.Execute("INSERT INTO CpUsrTbl VALUES (1, 1, 5)",
                "INSERT INTO ActvtLogicTbl VALUES (1, 1, 1, 6, 2, 3, 0, 1)",
                "INSERT INTO RuleTbl VALUES (1, 'Count')", "INSERT INTO RulePeriodTbl VALUES (1, '06:00', '12:00')",
                "INSERT INTO ReportRulesTbl VALUES (1, 11, 1, 1, 0, 1, 2.0)",
                $"INSERT INTO DailyPatternTbl (iCpId, iDevTypeId, AnalysisTypeId, dDailyPatternDt) SELECT 1, 2, 2, current_date - d FROM generate_series(1, 35) d",
                $"UPDATE DailyPatternTbl SET {string.Join(", ", Enumerable.Range(0, 24).Select(i => $"iIntrvl{i} = 1"))}",
                // the kitchen once a morning, twice every other morning
                "INSERT INTO ActionTbl (iCpId, iDevId, StartTime, EndTime, Duration) SELECT 1, 6, current_date - d + time '08:00', current_date - d + time '08:30', 30 "
                + "FROM generate_series(1, 35) d UNION ALL SELECT 1, 6, current_date - d + time '10:00', current_date - d + time '10:05', 5 FROM generate_series(2, 35, 2) d");

            // The culture is saved here and restored in finally, so the job's numbers are written
            // in fr-FR and the assertions read them back culture-free.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR"); // its decimal comma stays out of the SQL
            try
            {
                Run(35, 0, 0);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            // the days' counts: average 52/35, from 1 to 2, on every day of the 35 (the rule's actions); the middle and high thresholds
            // at least 0.7 and 1 times the rule's margin (2)
            Assert.Equal(new[] { "1 11 1.49 1.00 2.00 0.51 1.00 0.72 1.40 2.00" }, Rows("SELECT iCpId, iReportSetId, concat_ws(' ', "
                + string.Join(", ", "dAverage dMin dMax dStdv dProbability ThresholdLow ThresholdMid ThresholdHigh".Split(' ').Select(c => $"round({c}::numeric, 2)")) + ") FROM ActvtLogicThresholdTbl"));
        }
    }
}
