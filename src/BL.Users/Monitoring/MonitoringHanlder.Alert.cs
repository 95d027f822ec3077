using System;
using WeR.Infrastructure.Interfaces.Monitoring;

namespace BL.Users.Monitoring
{
    public partial class MonitoringHanlder : IMonitoringHanlder
    {
        private partial class Alert
        {
            /// <summary>
            /// 0 when both are the same alert in the same state; else the later status time is the greater.
            /// </summary>
            public int CompareTo(Alert other)
            {
                // Any instance sorts after null.
                if (other == null)
                    return 1;
                // The same alert in the same state is equal even when the status times differ.
                if (iAlrtId == other.iAlrtId && iAlrtState == other.iAlrtState)
                    return 0;
                var byTime = dAlrtStatusDateTime.CompareTo(other.dAlrtStatusDateTime);
                // Same time then falls back to id. The same id in a different state at the same
                // time therefore also gives 0.
                return byTime != 0 ? byTime : iAlrtId.CompareTo(other.iAlrtId);
            }
        }
    }
}
