using System.Collections.Generic;
using WeR.Infrastructure.Entites.TimeZone;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Reports;

namespace BL.Settings.Adl
{
    public class ReportActivityLevelExpressAdl : IReportActivityLevelExpressAdl
    {
        /// <summary>The resident's periods of activity during the hour before the panel's time.</summary>
        public List<IPanelPoSABaseDataAdl> GetLastHourActivity(int patientId, TimeInfo patientTime)
        {
            return IocManager.Instance.Resolve<IReportDayStoryAdl>().GetPoSA(patientId, patientTime.PanelTime.AddHours(-1), patientTime.PanelTime);
        }
    }
}
