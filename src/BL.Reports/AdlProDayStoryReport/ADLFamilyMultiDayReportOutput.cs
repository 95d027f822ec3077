/*
 * Turns a day-story result into the JSON shape of a multi-day report: a list of activity-type
 * buckets, each holding either timed activity periods or point detections. LoadData adds one
 * bucket per device in input order, then appends at most one out-of-home bucket at the end.
 * Buckets accumulate, so a second LoadData call on the same instance adds to the earlier ones.
 * MissingInformation is never filled by this class and stays an empty list.
 */
using MvcAdlApi.NewCode.Enum;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;
using ActivityType = WeR.Infrastructure.Enums.ActvtTypes;

namespace BL.Reports.AdlProDayStoryReport
{
    public class ADLFamilyMultiDayReportOutput : IADLMultiDayReportOutput
    {
        private List<IGetResidentActivityActivityTypes> _activityTypes { get; set; }

        [JsonProperty("activityTypes")]
        public List<IGetResidentActivityActivityTypes> ActivityTypes
        {
            get { return _activityTypes; }
            set { _activityTypes = value; }
        }

        private List<IGetResidentActivityMissingInformation> _missingInformation { get; set; }

        [JsonProperty("missingInformation")]
        public List<IGetResidentActivityMissingInformation> MissingInformation
        {
            get { return _missingInformation; }
            set { _missingInformation = value; }
        }

        /// <summary>
        /// Both lists start empty rather than null, so the Add calls below work and an unloaded
        /// report serializes as empty arrays.
        /// </summary>
        public ADLFamilyMultiDayReportOutput()
        {
            this.ActivityTypes = new List<IGetResidentActivityActivityTypes>();
            this.MissingInformation = new List<IGetResidentActivityMissingInformation>();
        }

        public void LoadData(IDayStoryResult rawFamilyDataCollection)
        {
            LoadActivities(rawFamilyDataCollection.Devices);
            LoadOutOfHomes(rawFamilyDataCollection.OutOfHomeData);
        }

        private void LoadOutOfHomes(List<IOutOfHomeRecord> outOfHomeRecords)
        {
            // With no records, no out-of-home bucket is added at all. Every record must have an
            // Ended value, or the .Value read below throws.
            if (outOfHomeRecords.Any())
            {
                var _activityType = new GetResidentActivityActivityTypes();
                _activityType.ActivityType = MultiDayStoryReportActivityTypesEnum.OutOfHome.ToString();
                
                // Out-of-home periods have no device label, are marked as passing the threshold,
                // and are sorted by start time.
                var outOfHomePeriods = outOfHomeRecords.Select(z => 
                    new GetResidentActivityDeviceActivity
                    {
                        StartTime = z.Started,
                        EndTime = z.Ended.Value,
                        DeviceLabel = string.Empty,
                        PassThreshold = true
                    }
                ).ToArray().OrderBy(w => w.StartTime);

                _activityType.Activities.AddRange(outOfHomePeriods);
                this.ActivityTypes.Add(_activityType);
            }
        }

        private void LoadActivities(List<IDayStoryDeviceData> devices)
        {
            // Devices with the Staff or Resident activity type, and any BLE iBeacon device, are
            // reported as instant detections, not as periods.
            var staffDevices = new ActivityType[] { ActivityType.Staff, ActivityType.Resident };

            foreach (var activity in devices)
            {
                var _activityType = new GetResidentActivityActivityTypes();
                _activityType.ActivityType = activity.ActivityType.ToString();

                // For example, a Staff device goes to the else branch, while a non-beacon device
                // of another type contributes its PoSAData periods.
                if (!staffDevices.Contains(activity.ActivityType) && activity.HardwareDeviceType != AdlHardwareDeviceTypeEnum.BleIBeacon)
                {
                    _activityType.Activities.AddRange(activity.PoSAData.Select(o => 
                        new GetResidentActivityDeviceActivity
                        {
                            StartTime = o.Started.Value,
                            EndTime = o.Ended.Value,
                            DeviceLabel = o.DeviceLabel,
                            PassThreshold = true
                        }));
                }
                else
                {
                    // A missing ActivitySignalId is cast from 0 to the detection type enum.
                    _activityType.Detections.AddRange(activity.ActivityData.Select(
                            o => new GetResidentActivityDeviceDetection()
                            {
                                Time = o.Started.Value,
                                Type = (ResidentActivityDeviceDetectionType)(o.ActivitySignalId ?? 0),
                                DeviceLabel = o.DeviceLabel
                            }
                        ));
                }

                // Each device gets its own bucket even when it has no data, so two devices with
                // the same activity type produce two buckets.
                this.ActivityTypes.Add(_activityType);
            }
        }
    }
}
