/*
 * Fetches a patient's activity records for the last hour, measured against the patient time passed
 * in as TimeInfo.
 */
using System.Collections.Generic;
using WeR.Infrastructure.Entites.TimeZone;
using WeR.Infrastructure.Interfaces.Panel;

namespace WeR.Infrastructure.Interfaces.Reports
{
    public interface IReportActivityLevelExpressAdl
    {
        List<IPanelPoSABaseDataAdl> GetLastHourActivity(int patientId, TimeInfo patientTime);
    }
}
