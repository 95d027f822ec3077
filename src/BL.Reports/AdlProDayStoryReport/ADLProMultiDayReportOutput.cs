/*
 * Turns one set of raw resident data into a JSON-ready report made of two lists: activity types,
 * each holding timed device activities, and missing-information groups, each holding timed
 * intervals. LoadData sends clusters, out-of-home records, data-lost periods and unknown clusters
 * through the private loaders, and every loader appends to the same two lists. Clusters are kept
 * only if their logical activity maps from MultiDayStoryReportActivityTypesEnum, and they are
 * merged into entries by report type name. The constructor must run before LoadData, because it
 * creates both lists and the usable-type filter.
 */
using MvcAdlApi.NewCode.Enum;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

namespace BL.Reports.AdlProDayStoryReport
{
    public class ADLProMultiDayReportOutput : IADLMultiDayReportOutput
    {
        [JsonProperty("activityTypes")]
        public List<IGetResidentActivityActivityTypes> ActivityTypes
        {
            get
            {
                return _ActivityTypes;
            }
            set
            {
                _ActivityTypes = value;
            }
        }

        [JsonProperty("missingInformation")]
        public List<IGetResidentActivityMissingInformation> MissingInformation
        {
            get
            {
                return _MissingInformation;
            }
            set
            {
                _MissingInformation = value;
            }
        }

        private List<IGetResidentActivityActivityTypes> _ActivityTypes;
        private List<IGetResidentActivityMissingInformation> _MissingInformation;
        /// <summary>
        /// Logical activity types allowed into the report, computed once in the constructor and
        /// read by LoadClusters.
        /// </summary>
        private LogicalActivityTypesEnum[] _ActivityTypeUsableList;
        #region Constructors
        public ADLProMultiDayReportOutput()
        {
            ActivityTypes = new List<IGetResidentActivityActivityTypes>();
            MissingInformation = new List<IGetResidentActivityMissingInformation>();
            ActivityTypeUsableList = GetActivityTypeUsableList();
        }
        /// <summary>
        /// Passing clusters load before unused ones, so within one activity entry the PassThreshold
        /// true rows come before the false rows and the two sets are not sorted together. Calling
        /// LoadData again appends to what is already loaded.
        /// </summary>
        public void LoadData(IDailyReportRawData rawProDataCollection)
        {
            LoadClusters(rawProDataCollection.Clusters, true);
            LoadClusters(rawProDataCollection.UnusedClusters, false);
            LoadOutOfHomes(rawProDataCollection.OutOfHomeRecords);
            LoadMissingData(rawProDataCollection.DataLostPeriods);
            LoadUnknownClusters(rawProDataCollection.UnkonwnClusters);
        }
        #endregion
        #region Private Methods
        private LogicalActivityTypesEnum[] GetActivityTypeUsableList()
        {
            // Converts every value of the report's own activity enum into its logical type, so the
            // filter in LoadClusters accepts exactly the logical types that have a report
            // counterpart.
            return ((MultiDayStoryReportActivityTypesEnum[])MultiDayStoryReportActivityTypesEnum.GetValues(typeof(MultiDayStoryReportActivityTypesEnum))).Cast<MultiDayStoryReportActivityTypesEnum>().Select(x => x.ToLogicalActivityType()).ToArray();
        }
        private LogicalActivityTypesEnum[] ActivityTypeUsableList
        {
            get
            {
                return _ActivityTypeUsableList;
            }
            set
            {
                _ActivityTypeUsableList = value;
            }
        }


        private void LoadUnknownClusters(List<IEventDataUnknown> unkonwnClusters)
        {
            // An empty list adds no entry. Otherwise all unknown clusters go into one Undefined
            // group, and each record needs an EndTime, since reading Value on a null nullable
            // throws.
            if (unkonwnClusters.Any())
            {
                var unknownClustersInformation = new GetResidentActivityMissingInformation();
                unknownClustersInformation.MissingInfoType = DataLostPeriodTypes.Undefined.ToReportString();
                var intervals = unkonwnClusters.Select(z => new GetResidentActivityMissingInformationInterval
                {
                    StartTime = z.StartTime,
                    EndTime = z.EndTime.Value,
                    PreviousActivity = z.PreviousLogicalActivity.ToMultiDayStoryReportActivityType().ToString()
                }).ToArray();
                unknownClustersInformation.Intervals.AddRange(intervals.OrderBy(o => o.StartTime));
                MissingInformation.Add(unknownClustersInformation);
            }
        }
        private void LoadMissingData(List<IEventDataLost> dataLostPeriods)
        {
            // Groups the periods by RowType, so each row type yields one missing-information entry
            // with its own sorted intervals. For example, three periods of two row types give two
            // entries. An empty list adds nothing, and entries of the same type that already exist
            // are not merged.
            foreach (var missingClusters in from o in dataLostPeriods.GroupBy(o => o.RowType)
                                            select new
                                            {
                                                MissingInfoType = o.Key.ToReportString(),
                                                Intervals = o.ToArray().Select(z => new GetResidentActivityMissingInformationInterval
                                                {
                                                    StartTime = z.StartTime,
                                                    EndTime = z.EndTime.Value,
                                                    PreviousActivity = z.PreviousLogicalActivity.ToMultiDayStoryReportActivityType().ToString()
                                                }).ToList().OrderBy(w => w.StartTime)
                                            })
            {
                var missingClusters2 = new GetResidentActivityMissingInformation();
                missingClusters2.MissingInfoType = missingClusters.MissingInfoType;
                missingClusters2.Intervals.AddRange(missingClusters.Intervals);
                MissingInformation.Add(missingClusters2);
            }

        }
        private void LoadClusters(List<IClusterData> clusters, bool isPassThreshold)
        {
            // Drops clusters outside the usable list, groups the rest by logical activity and
            // names each group by its report type. Rows are sorted by start time within each
            // group. Each cluster must have an EndTime and a non-null DeviceLabel, because Trim is
            // called on it.
            var clustersGroupByLogicalActivity = clusters.Where(o => this.ActivityTypeUsableList.Contains(o.LogicalActivity)).GroupBy(o => o.LogicalActivity).Select(o => new
            {
                ActivityType = o.Key.ToMultiDayStoryReportActivityType().ToString(),
                Rows = o.ToArray().Select(z => new GetResidentActivityDeviceActivity
                {
                    StartTime = z.StartTime,
                    EndTime = z.EndTime.Value,
                    DeviceLabel = z.DeviceLabel.Trim(),
                    PassThreshold = isPassThreshold
                }).ToList().OrderBy(w => w.StartTime)
            }).ToArray();
            for (var i = 0; i < clustersGroupByLogicalActivity.Length; i++)
            {
                //find that exist or not
                var item = clustersGroupByLogicalActivity[i];
                // Matching on the type name lets unused clusters join the entries that passing
                // clusters created. For example, if the first call adds an entry with two rows and
                // the second call adds one row of the same type, the result is one entry with
                // three rows.
                var itemExisting = this.ActivityTypes.FirstOrDefault(o => o.ActivityType == item.ActivityType);
                if (itemExisting == null)
                {
                    var obj = new GetResidentActivityActivityTypes();
                    obj.ActivityType = item.ActivityType;
                    obj.Activities.AddRange(item.Rows);
                    this.ActivityTypes.Add(obj);
                }
                else
                {
                    itemExisting.Activities.AddRange(item.Rows);
                }
            }
        }
        private void LoadOutOfHomes(List<IEventDataOutOfHome> outOfHomeRecords)
        {
            // Out-of-home records become a single OutOfHome entry with empty device labels, all
            // marked as passing. The entry is added without checking for an existing OutOfHome
            // entry.
            if (outOfHomeRecords.Any())
            {
                var r = new GetResidentActivityActivityTypes();
                r.ActivityType = MultiDayStoryReportActivityTypesEnum.OutOfHome.ToString();

                var values = outOfHomeRecords.Select(z => new GetResidentActivityDeviceActivity
                {
                    StartTime = z.StartTime,
                    EndTime = z.EndTime.Value,
                    DeviceLabel = string.Empty,
                    PassThreshold = true
                }).ToArray().OrderBy(w => w.StartTime);
                r.Activities.AddRange(values);
                this.ActivityTypes.Add(r);
            }
        }
    }
    #endregion
}
