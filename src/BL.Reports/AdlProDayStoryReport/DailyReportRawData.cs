/*
 * Carries the raw inputs for one daily report covering a date range: cluster lists, unknown,
 * out-of-home and data-lost event records, an activity collection, and two optional values. The
 * constructor starts the five lists empty. ToReport hands this whole object to a builder chosen
 * from the IoC container by report display type, which produces the calculated report of type T.
 */
using System;
using System.Collections.Generic;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

namespace BL.Reports.AdlProDayStoryReport
{
    public class DailyReportRawData : IDailyReportRawData
    {
        private DateTime _reportFromDate;
        private DateTime _reportTillDate;
        private List<IClusterData> _unusedClusters;
        private List<IClusterData> _clusters;
        private List<IEventDataUnknown> _unkonwnClusters;
        private List<IEventDataOutOfHome> _outOfHomeRecords;
        private List<IEventDataLost> _dataLostPeriods;
        /// <summary>
        /// The constructor does not set this, so it stays null until assigned.
        /// </summary>
        private IDailyReportActivityCollection _reportActivityList;
        /// <summary>
        /// Nullable and left unset by the constructor, so null means no value was supplied.
        /// </summary>
        private DateTime? _latestActivityFileArrival;
        private int? _noActivityReportInterval;

        public DateTime ReportFromDate { get => _reportFromDate; set => _reportFromDate = value; }
        public DateTime ReportTillDate { get => _reportTillDate; set => _reportTillDate = value; }
        public List<IClusterData> UnusedClusters { get => _unusedClusters; set => _unusedClusters = value; }
        public List<IClusterData> Clusters { get => _clusters; set => _clusters = value; }
        public List<IEventDataUnknown> UnkonwnClusters { get => _unkonwnClusters; set => _unkonwnClusters = value; }
        public List<IEventDataOutOfHome> OutOfHomeRecords { get => _outOfHomeRecords; set => _outOfHomeRecords = value; }
        public List<IEventDataLost> DataLostPeriods { get => _dataLostPeriods; set => _dataLostPeriods = value; }
        public IDailyReportActivityCollection ReportActivityList { get => _reportActivityList; set => _reportActivityList = value; }
        public DateTime? LatestActivityFileArrival { get => _latestActivityFileArrival; set => _latestActivityFileArrival = value; }
        public int? NoActivityReportInterval { get => _noActivityReportInterval; set => _noActivityReportInterval = value; }

        /// <summary>
        /// The lists start empty so callers can add items straight away; any setter can still
        /// replace a list with null.
        /// </summary>
        public DailyReportRawData()
        {
            UnusedClusters = new List<IClusterData>();
            Clusters = new List<IClusterData>();
            UnkonwnClusters = new List<IEventDataUnknown>();
            OutOfHomeRecords = new List<IEventDataOutOfHome>();
            DataLostPeriods = new List<IEventDataLost>();
        }

        /// <summary>
        /// The builder is looked up by the enum value's name, so each display type needs a builder
        /// registered under that exact name.
        /// </summary>
        public T ToReport<T>(DailyReportDisplayTypesEnum reportTypeEnum) where T : class, IDailyReportDataCalculatedBase
        {
            return IocManager.Instance.Resolve<IAdlProDailyReportRawDataCollectionReportBuilder>(reportTypeEnum.ToString())
                   .Build<T>(this);
        }
    }
}
