/*
 * A panel's device settings, queried by activity type or by device id. The activity-type lookups
 * return plain ints, never null.
 */
using System.Collections.Generic;
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IActivityDeviceLogicConfigurationCollection : IList<IActivityDeviceLogicConfiguration>
    {
        int GetMinimalDuration(ActvtTypes activityType);
        int GetLowHeurisitcVolume(ActvtTypes activityType);
        int GetMidHeurisitcVolume(ActvtTypes activityType);
        /// <summary>
        /// Takes a device id. Passing an ActvtTypes value selects the activity-type overload
        /// instead.
        /// </summary>
        int GetMinimalDuration(int deviceId);
        double GetISpanValue(int deviceId);
    }
}
