/*
 * Tests the day-story report pipeline on raw data built by hand for one fixed day. Helpers build
 * clusters, data-lost periods and an empty raw day, with times given as fractional hours. Each
 * test passes that data through one of three paths: the Basic builder resolved from the container,
 * the builder called directly, or the full multi-day calculation. It then checks the UI output or
 * the calculated data.
 */
using System;
using System.Linq;
using BL.Reports.AdlProDayStoryReport;
using MvcAdlApi.NewCode.Enum;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;
using Xunit;

namespace Adl.Tests.Reports
{
    [Collection("IocManager.Instance")]
    public class DayStoryReportTests
    {
        static readonly DateTime Day = new DateTime(2026, 3, 2);
        /// <summary>
        /// Rounds to whole minutes so that fractions such as 8 + 40/60.0 land exactly on 08:40 and
        /// not a few ticks off. For example, 21.5 gives 21:30.
        /// </summary>
        static DateTime At(double hours) => Day.AddMinutes(Math.Round(hours * 60));

        /// <summary>
        /// The original times start equal to the current ones, the location is derived from the
        /// activity, and the label defaults to empty.
        /// </summary>
        static ClusterData Cluster(LogicalActivityTypesEnum activity, double from, double till, string label = "") =>
            new ClusterData
            {
                LogicalActivity = activity, LogicalLocation = activity.ToLocation(), DeviceLabel = label,
                StartTime = At(from), EndTime = At(till),
                OriginalStartTime = At(from), OriginalEndTime = At(till)
            };

        static EventDataLost Lost(DataLostPeriodTypes type, double from, double till) =>
            new EventDataLost { RowType = type, StartTime = At(from), EndTime = At(till) };

        /// <summary>
        /// The day runs to its last second, which is why expected end times below sit one second
        /// before a boundary.
        /// </summary>
        static DailyReportRawData RawDay() => new DailyReportRawData
        {
            ReportFromDate = Day,
            ReportTillDate = Day.AddDays(1).AddSeconds(-1),
            ReportActivityList = new DailyReportActivityCollection()
        };

        [Fact]
        public void Basic_daily_report_fills_half_hour_cells_hours_and_missing_information()
        {
            // The registration is named after the Basic display type, which is the same type
            // passed to ToReport below.
            IocManager.Instance.RegisterType<IAdlProDailyReportRawDataCollectionReportBuilder, DailyReportRawDataCollectionBasicDailyReportBuilder>(DailyReportDisplayTypesEnum.Basic.ToString());
            var raw = RawDay();
            raw.Clusters.Add(Cluster(LogicalActivityTypesEnum.Restroom, 8, 8 + 40 / 60.0));
            // ends 2 minutes into its last cell: shorter than the cell-edge minimum, so that cell stays empty
            raw.Clusters.Add(Cluster(LogicalActivityTypesEnum.Kitchen, 12 + 10 / 60.0, 12 + 32 / 60.0));
            raw.OutOfHomeRecords.Add(new EventDataOutOfHome { StartTime = At(14), EndTime = At(16) });
            raw.DataLostPeriods.Add(Lost(DataLostPeriodTypes.InternetConnectionFailure, 20, 21));

            var output = (AdlProDayStoryReportOutput)raw.ToReport<IDailyReportDataCalculated>(DailyReportDisplayTypesEnum.Basic).ToReportUiResult();

            var restroom = output.actvtHash[ActvtTypes.BathroomEvent];
            Assert.Equal(48, restroom.Length);
            // Cell index is twice the hour, so 08:00 is cell 16 and 08:30 is cell 17.
            // Skip(15).Take(4) covers 07:30 to 09:30, and only the two covered cells carry the
            // label.
            Assert.Equal(new[] { null, "08:00 - 08:40", "08:00 - 08:40", null }, restroom.Skip(15).Take(4));
            Assert.Equal(new[] { "12:10 - 12:32", null }, output.actvtHash[ActvtTypes.CabinetEvent].Skip(24).Take(2));
            // The indexes of cells holding the out-of-home label: 14:00 is cell 28 and the period
            // ends after cell 31.
            Assert.Equal(Enumerable.Range(28, 4), output.actvtHash[ActvtTypes.Out_of_home].Select((cell, i) => (cell, i)).Where(o => o.cell == "14:00 - 16:00").Select(o => o.i));

            Assert.Equal(40 / 60.0, output.actvtDurHash[ActvtTypes.BathroomEvent], 6);
            // The duration is the full 22 minutes of the cluster, even though only one of its
            // cells is drawn.
            Assert.Equal(22 / 60.0, output.actvtDurHash[ActvtTypes.CabinetEvent], 6);
            Assert.Equal(2, output.actvtDurHash[ActvtTypes.Out_of_home], 6);

            // the lost period, then one "no information" entry per run of empty cells, each after the last visible activity
            var missing = output.missingInformation;
            // Out of home is the last visible activity before 20:00, so the lost period names it
            // as the previous activity.
            var lost = missing[0];
            Assert.Equal((DailyReportMissingInformationTypes.InternetConnectionLost, At(20), At(21), ActvtTypes.Out_of_home),
                (lost.Reason, lost.StartTime, lost.EndTime, lost.PreviousActivity.ActivityType));
            var noInformation = missing.Skip(1).Select(o => (o.Reason, o.StartTime, o.EndTime, o.PreviousActivity.ActivityType)).ToList();
            // Five runs are expected: before 08:00, 09:00 to 12:00, from the empty 12:30 cell to
            // the out-of-home period, from that period to the lost period, and the evening run.
            Assert.Equal(5, noInformation.Count);
            Assert.All(noInformation, o => Assert.Equal(DailyReportMissingInformationTypes.NoInformation, o.Reason));
            // Nothing precedes the first run, so its previous activity is None.
            Assert.Equal((At(0), At(8).AddSeconds(-1), ActvtTypes.None), (noInformation[0].StartTime, noInformation[0].EndTime, noInformation[0].ActivityType));
            Assert.Equal((At(9), At(12).AddSeconds(-1), ActvtTypes.BathroomEvent), (noInformation[1].StartTime, noInformation[1].EndTime, noInformation[1].ActivityType));
            Assert.Equal((At(21.5), ActvtTypes.Out_of_home), (noInformation[4].StartTime, noInformation[4].ActivityType));
        }

        [Fact]
        public void Empty_cells_are_filled_from_an_unused_cluster_before_they_count_as_missing()
        {
            var raw = RawDay();
            // There is only an unused cluster, 01:00 to 01:20, and no regular one.
            raw.UnusedClusters.Add(Cluster(LogicalActivityTypesEnum.Sleep, 1, 1 + 20 / 60.0));

            // Built without the container, straight from the builder.
            var calculated = new DailyReportRawDataCollectionBasicDailyReportBuilder().Build<DailyReportDataCalculated>(raw);

            var sleep = Assert.Single(calculated.ReportClusterData);
            // An activity taken from an unused cluster comes out as its unconfirmed variant.
            Assert.Equal(LogicalActivityTypesEnum.Sleep_Unconfirmed, sleep.LogicalActivityType);
            Assert.Equal("01:00 - 01:20", sleep.TimeCellArray[2]);
            // Cell 2 (01:00) is now filled, so the missing information splits into the runs before
            // and after it.
            Assert.Equal(new[] { (At(0), At(1).AddSeconds(-1)), (At(1.5), Day.AddDays(1).AddSeconds(-1)) },
                calculated.MissingInformation.Select(o => (o.StartTime, o.EndTime)));
        }

        [Fact]
        public void Full_multi_day_output_lists_activities_by_type_and_missing_periods_by_reason()
        {
            var raw = RawDay();
            raw.Clusters.Add(Cluster(LogicalActivityTypesEnum.Restroom, 8, 9, " Restroom "));
            raw.Clusters.Add(Cluster(LogicalActivityTypesEnum.Camera, 9, 10, "Camera"));
            raw.UnusedClusters.Add(Cluster(LogicalActivityTypesEnum.Restroom, 7, 7.1, "Restroom"));
            raw.UnusedClusters.Add(Cluster(LogicalActivityTypesEnum.Meal, 12, 12.1, "Kitchen"));
            raw.OutOfHomeRecords.Add(new EventDataOutOfHome { StartTime = At(14), EndTime = At(16) });
            raw.DataLostPeriods.Add(Lost(DataLostPeriodTypes.InternetConnectionFailure, 22, 23));
            raw.DataLostPeriods.Add(Lost(DataLostPeriodTypes.Regular, 18, 19));
            raw.DataLostPeriods.Add(Lost(DataLostPeriodTypes.InternetConnectionFailure, 20, 21));
            raw.UnkonwnClusters.Add(new EventDataUnknown { StartTime = At(3), EndTime = At(4), PreviousLogicalActivity = LogicalActivityTypesEnum.Sleep_Unconfirmed });

            // The multi-day calculation is built straight from the raw data, with no builder.
            var output = (ADLProMultiDayReportOutput)new ADLProFullMultiDayReportDataCalculated { RawDataCollection = raw }.ToReportUiResult();

            // a camera is no activity type of the report; unused clusters come after the used ones, not passing the threshold
            Assert.Equal(new[] { "Restroom", "Meal", "OutOfHome" }, output.ActivityTypes.Select(o => o.ActivityType));
            // The used 08:00 cluster passes the threshold and comes first. The earlier unused one
            // follows without passing. The padded label comes back trimmed.
            Assert.Equal(new[] { (At(8), "Restroom", true), (At(7), "Restroom", false) },
                output.ActivityTypes[0].Activities.Select(o => (o.StartTime, o.DeviceLabel, o.PassThreshold)));
            Assert.False(output.ActivityTypes[1].Activities.Single().PassThreshold);
            // The out-of-home entry carries an empty device label.
            Assert.Equal((At(14), At(16), ""), output.ActivityTypes[2].Activities.Select(o => (o.StartTime, o.EndTime, o.DeviceLabel)).Single());

            Assert.Equal(new[] { "InternetConnectionLost", "DataLost", "NoInformation" }, output.MissingInformation.Select(o => o.MissingInfoType));
            // Both connection losses are grouped under one reason and sorted by start, though they
            // were added 22:00 first.
            Assert.Equal(new[] { At(20), At(22) }, output.MissingInformation[0].Intervals.Select(o => o.StartTime));
            // The unknown cluster's unconfirmed previous activity is reported simply as Sleep.
            Assert.Equal("Sleep", output.MissingInformation[2].Intervals.Single().PreviousActivity);
        }
    }
}
