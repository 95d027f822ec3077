/*
 * Holds per-device activity settings and answers threshold lookups (minimal duration, low and mid
 * volume, span) by device id or by activity type. Each activity-type overload turns the enum into
 * an int with GetHashCode and passes it to the matching int overload. The int overload first maps
 * the id through CheckIfOtherRoom, then takes the first entry with that DeviceId, and returns 0
 * when no entry matches.
 */
using PostSharp.Patterns.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

namespace BL.Reports.AdlProDayStoryReport
{
    public class ActivityDeviceLogicConfigurationCollection : List<IActivityDeviceLogicConfiguration>, IActivityDeviceLogicConfigurationCollection
    {
        [Log(AttributeExclude = true)]
        public int GetMinimalDuration(ActvtTypes activityType)
        {
            // The enum's hash code serves as the device id, so each activity type only finds
            // settings whose DeviceId equals that value.
            return GetMinimalDuration(activityType.GetHashCode());
        }

        [Log(AttributeExclude = true)]
        public int GetLowHeurisitcVolume(ActvtTypes activityType)
        {
            return GetLowHeurisitcVolume(activityType.GetHashCode());
        }
        [Log(AttributeExclude = true)]
        public int GetMidHeurisitcVolume(ActvtTypes activityType)
        {
            return GetMidHeurisitcVolume(activityType.GetHashCode());
        }

        [Log(AttributeExclude = true)]
        public double GetISpanValue(ActvtTypes activityType)
        {
            return GetISpanValue(activityType.GetHashCode());
        }


        public int GetMinimalDuration(int deviceId)
        {
            // If several entries share a DeviceId, the first one in list order wins; for example,
            // a request for id 103 searches for 108.
            var objDevice = this.FirstOrDefault(o => o.DeviceId == CheckIfOtherRoom(deviceId));
            if(objDevice == null)
            {
                return 0;
            }
            return objDevice.MinimalDuration;
        }
        public int GetLowHeurisitcVolume(int deviceId)
        {
            var objDevice = this.FirstOrDefault(o => o.DeviceId == CheckIfOtherRoom(deviceId));
            if (objDevice == null)
            {
                return 0;
            }
            // An unset volume returns 0, the same as a missing device, so callers cannot tell the
            // two cases apart.
            return objDevice.LowHeurisitcVolume ?? 0;
        }

        public int GetMidHeurisitcVolume(int deviceId)
        {
            var objDevice = this.FirstOrDefault(o => o.DeviceId == CheckIfOtherRoom(deviceId));
            if (objDevice == null)
            {
                return 0;
            }
            return objDevice.MidHeurisitcVolume ?? 0;
        }

        public double GetISpanValue(int deviceId)
        {
            var objDevice = this.FirstOrDefault(o => o.DeviceId == CheckIfOtherRoom(deviceId));
            if (objDevice == null)
            {
                return 0;
            }
            return objDevice.ISpan;
        }
        [Log(AttributeExclude = true)]
        private int CheckIfOtherRoom(int deviceId)
        {
            // Every id of 100 or more becomes 108, so 100, 108 and 250 all find the same entry;
            // smaller ids, including negative ones, pass through unchanged.
            if(deviceId >= 100)
            {
                return 108;
            }
            return deviceId;
        }
    }
}
