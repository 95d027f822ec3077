using System.Collections.Generic;
using WeR.Infrastructure.Entites.TimeZone;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Reports;

namespace BL.Settings.Adl
{
    public class ReportActivityLevelExpressAdl : IReportActivityLevelExpressAdl
    {
        /// <summary>The resident's periods of activity during the hour before the panel's time, in the server's time (the clock
        /// the activity level clips them to).</summary>
        public List<IPanelPoSABaseDataAdl> GetLastHourActivity(int patientId, TimeInfo patientTime)
        {
            var periods = IocManager.Instance.Resolve<IReportDayStoryAdl>().GetPoSA(patientId, patientTime.PanelTime.AddHours(-1), patientTime.PanelTime);
            var toServerTime = patientTime.ServerTime - patientTime.PanelTime;
            periods.ForEach(o => (o.Started, o.Ended) = (o.Started + toServerTime, o.Ended + toServerTime));
            return periods;
        }
    }
}
