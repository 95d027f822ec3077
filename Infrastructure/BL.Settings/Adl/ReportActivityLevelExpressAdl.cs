using System;
using System.Collections.Generic;
using WeR.Infrastructure.Entites.TimeZone;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Reports;

namespace BL.Settings.Adl
{
    public class ReportActivityLevelExpressAdl : IReportActivityLevelExpressAdl
    {
        public List<IPanelPoSABaseDataAdl> GetLastHourActivity(int patientId, TimeInfo patientTime) => throw new NotImplementedException();
    }
}
