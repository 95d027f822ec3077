/*
 * Holds one device's activity settings: an id, ISpan, a minimal duration and two optional volume
 * values. Code outside the class can read them, but since every setter is private, only the class
 * itself can assign them.
 */
using WeR.Infrastructure.Interfaces.Reports;
using WeR.Infrastructure.Logic;

namespace BL.Reports.AdlProDayStoryReport
{
    public class ActivityDeviceLogicConfiguration 
    {
        public int DeviceId
        {
            private set;
            get;
        }
        public double ISpan
        {
            private set;
            get;
        }
        public int MinimalDuration
        {
            private set;
            get;
        }
        public int? LowHeurisitcVolume
        {
            private set;
            get;
        }
        public int? MidHeurisitcVolume
        {
            private set;
            get;
        }
    }
}
